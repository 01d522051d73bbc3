/*
 * Component on a prefab in the cross-promotion bundle that holds the clip, textures, store link
 * and app name shown by CrossPormoteBundleVideo.
 */
using UnityEngine;
using UnityEngine.Video;

public class CrossPromoteBundleData : MonoBehaviour
{
    public VideoClip m_Ad;
    public Texture2D m_Background;
    public Texture2D m_Icon;
    public string m_Link = @"https://play.google.com/store/apps/details?id=com.EllemexPlay.KingsCastle";
    public string m_AppName = "Ellemex Wonder World";
}
