/*
 * A preview window placed in world space. It shows the captured screenshot on a quad mesh inside a
 * sprite frame. InitRecordingWindow reparents the window under the camera's buttons parent, widens
 * the frame to the screen aspect ratio, pins the close and save buttons to the frame's bottom
 * corners, and then builds the quad at the frame's size. Because the quad and the buttons use the
 * frame size, SetFrameSize has to run before both of them. The window creates and owns the mesh
 * and destroys it when it closes.
 */
using UnityEngine;


public class RecordingWindow : RecordingWindowBase {
    [SerializeField]
    protected GameObject m_ScreenShot;
    [SerializeField]
    protected SpriteRenderer m_Frame;
    [SerializeField]
    protected Transform m_SaveButton;
    [SerializeField]
    protected Transform m_CloseButton;
    [SerializeField]
    protected GameObject[] m_ObjectsToHideOnAnimation;
    [SerializeField]
    protected Animation m_SaveAnimation;
    
    private Mesh m_Mesh;

    public override void CloseDialog()  {
        base.CloseDialog();        
        // The base close runs first and destroys the window object. Unity's Destroy is deferred,
        // so the mesh reference is still valid here.
        Destroy(m_Mesh);
    }
    public override void PlaySaveAnimation() {
        foreach (GameObject curObject in m_ObjectsToHideOnAnimation) {
            curObject.SetActive(false);
        }

        m_SaveAnimation.gameObject.SetActive(true);
    }
    public override void InitRecordingWindow(Texture2D texture) {
        transform.SetParent(CameraControll.Instance.GetButtonsParent());

        GameObjectHelper.Identity(transform);

        SetFrameSize();

        RepositionButtons();
        SetScreenShot(texture);
    }
    protected override void SetFrameSize() {
        float aspect = 1.0f * Screen.width / Screen.height;
        // The frame keeps its height and gets a new width. A 1920x1080 screen with a frame height
        // of 2 gives a width of 3.556.
        m_Frame.size = new Vector2(m_Frame.size.y * aspect, m_Frame.size.y);
    }
    private void RepositionButtons() {
        // Each button sits 0.15 units in from a bottom corner. With a 3.556 by 2 frame, close goes
        // to (-1.628, -0.85) and save to (1.628, -0.85). Each button keeps its own z.
        m_CloseButton.transform.localPosition = new Vector3(-m_Frame.size.x / 2.0f + 0.15f, -m_Frame.size.y / 2.0f + 0.15f, m_CloseButton.transform.localPosition.z);
        m_SaveButton.transform.localPosition = new Vector3(m_Frame.size.x / 2.0f - 0.15f, -m_Frame.size.y / 2.0f + 0.15f, m_SaveButton.transform.localPosition.z);
    }
    protected override void SetScreenShot(Texture2D texture) {
        float hw = m_Frame.size.x / 2.0f;
        float hh = m_Frame.size.y / 2.0f;

        m_Mesh = new Mesh();
        // The vertices are bottom-left, top-right, top-left and bottom-right. The UVs map the
        // whole texture onto them in the same order.
        m_Mesh.vertices = new Vector3[4]{new Vector3(-hw, -hh), new Vector3(hw, hh), new Vector3(-hw, hh), new Vector3(hw, -hh)};
        m_Mesh.uv = new Vector2[4]{new Vector2(0.0f, 0.0f), new Vector2(1.0f, 1.0f), new Vector2(0.0f, 1.0f), new Vector2(1.0f, 0.0f)};
        // Both triangles wind clockwise as seen from the front, which is the side Unity renders.
        m_Mesh.triangles = new int[6]{0, 2, 1, 0, 1, 3};
        
        m_ScreenShot.GetComponent<MeshFilter>().mesh = m_Mesh;
        m_ScreenShot.GetComponent<MeshRenderer>().material.mainTexture = texture;
    }
}
