/*
 * A preview window built with the UI system. It shows the screenshot as a sprite on an Image.
 * InitRecordingWindow puts the window under GuiPrefabsManager, zeroes its offsets so its rect
 * matches its anchors, widens the image to the screen aspect ratio and then builds the sprite. The
 * sprite's pixels-per-unit depends on the image height, so the sizing has to happen before
 * SetScreenShot.
 */
using UnityEngine;
using UnityEngine.UI;


public class RecordingWindowGUI : RecordingWindowBase {
    [SerializeField]
    protected Image m_ScreenShot;
    [SerializeField]
    protected GameObject[] m_ObjectsToHideOnAnimation;
    [SerializeField]
    protected Animation m_SaveAnimation;

    public override void PlaySaveAnimation() {
        foreach (GameObject curObject in m_ObjectsToHideOnAnimation) {
            curObject.SetActive(false);
        }

        m_SaveAnimation.gameObject.SetActive(true);
    }
    public override void InitRecordingWindow(Texture2D texture) {
        transform.SetParent(GuiPrefabsManager.Instance.transform);

        GameObjectHelper.Identity(transform);

        RectTransform t = GetComponent<RectTransform>();
        t.offsetMin = Vector2.zero;
        t.offsetMax = Vector2.zero;

        SetFrameSize();

        SetScreenShot(texture);
    }
    protected override void SetFrameSize() {
        float aspect = 1.0f * Screen.width / Screen.height;
        RectTransform t = m_ScreenShot.GetComponent<RectTransform>();
        // Only the width changes. An image 540 high on a 16:9 screen becomes 960 wide.
        t.sizeDelta = new Vector2(t.sizeDelta.y * aspect, t.sizeDelta.y);
    }
    protected override void SetScreenShot(Texture2D texture) {
        Vector2 pivot = new Vector2(0.5f, 0.5f);
        RectTransform t = m_ScreenShot.GetComponent<RectTransform>();
        // This maps the texture height onto the image height. A 1080-pixel capture in a 540-high
        // image gives 2 pixels per unit.
        float pixPerUnit = texture.height / t.sizeDelta.y;        
        // The sprite covers the whole texture and pivots on its centre.
        Sprite spr = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), pivot, pixPerUnit);
        m_ScreenShot.sprite = spr;
    }
}
