/*
 * Inspector buttons for bulk volume tuning. Inc scales child AudioZone and MultiAudioZone volumes
 * by 1.1, and Dec scales MultiAudioZone volumes by 0.9. For example, 0.5 becomes 0.55 or 0.45.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class MapAudioMaster : AdvancedMonoBehaviour
{
    [Button("Inc 1.1")]
    private void Inc()
    {
        this.RunChilds<AudioZone>((a) => a.SetVolume(a.GetVolume() * 1.1f));
        this.RunChilds<MultiAudioZone>((a) => a.SetVolume(a.GetVolume() * 1.1f));
    }


    [Button("Dec 0.9")]
    private void Dec()
    {
        this.RunChilds<MultiAudioZone>((a) => a.SetVolume(a.GetVolume() * 0.9f));
    }
}
