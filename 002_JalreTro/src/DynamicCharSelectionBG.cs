/*
 * Builds a horizontally repeating background: each template in m_repeatObjects is cloned side by
 * side to cover the camera's width and then hidden, and afterwards every LateUpdate moves one
 * edge tile to the other end once the view passes it. m_Generated stops a second build;
 * GenerateDynamicBG clears it to force one.
 */
using UnityEngine;
using System.Collections.Generic; 

public class DynamicCharSelectionBG : MonoBehaviour {
     
    [SerializeField] protected GameObject[] m_repeatObjects;

    private Camera mainCamera;
    private float screenWidth;
    private float objWidth;
    private bool m_Generated;

    [Sirenix.OdinInspector.Button]
    public void GenerateDynamicBG()
    {
        if (m_Generated) {
            for (int i = transform.childCount - 1; i >= 0; i--) {
                Transform child = transform.GetChild(i);
                if (child.gameObject.activeSelf) {
                    child.SetParent(null);
                    Destroy(child.gameObject);
                }
            }
        }
        m_Generated = false;
        ToggleDynamicBG();
    }

    public void ToggleDynamicBG()
    {
        if(m_Generated) {
            return;
        }

        mainCamera = CameraControll.Instance.GetCamera();
        // Full visible width of an orthographic camera: half height times aspect, doubled.
        screenWidth = mainCamera.orthographicSize * mainCamera.aspect * 2;

        foreach (GameObject obj in m_repeatObjects) {
            loadChildObjects(obj);
        }

        m_Generated = true;
    }

    void loadChildObjects(GameObject obj) {
        float leftEdge = obj.transform.Find("LeftEdge").transform.localPosition.x;
        float rightEdge = obj.transform.Find("RightEdge").transform.localPosition.x;
        // This is a shared field, so the last template's width is what repositioning uses.
        objWidth = rightEdge - leftEdge;

        // Example: screen 10 and width 4 give ceil(2.5) + 1 = 4, and the inclusive loop makes 5
        // clones at x 0, 4, 8, 12 and 16.
        int backPanelsNeeded = Mathf.CeilToInt(screenWidth / objWidth) + 1;

        for (int i = 0; i <= backPanelsNeeded; i++) {
            GameObject clone = Instantiate(obj);
            clone.SetActive(true);
            clone.transform.SetParent(transform);
            clone.transform.localPosition = new Vector3(objWidth * i, obj.transform.localPosition.y, obj.transform.localPosition.z);
            clone.name = obj.name + i;
        }

        obj.SetActive(false);
    }

    void repositionChildObjects(GameObject obj) {
        screenWidth = mainCamera.orthographicSize * mainCamera.aspect * 2;
        List<Transform> childs = new List<Transform>();
        // GetComponentsInChildren also returns this transform and deeper descendants; the loop
        // keeps only direct children, in hierarchy order.
        childs.AddRange(transform.GetComponentsInChildren<Transform>()); 

        if (childs.Count > 0) {
            for (int i = childs.Count - 1; i >= 0; i--) {
                if (childs[i].parent != transform) {
                    childs.RemoveAt(i);
                }
            }
        }

        if (childs.Count > 0) {
            GameObject childFirst = childs[0].gameObject;
            GameObject childLast = childs[childs.Count - 1].gameObject;

            Transform firstChildLeftEdge = childFirst.transform.Find("LeftEdge");
            Transform lastChildRightEdge = childLast.transform.Find("RightEdge");

            float firstChildLeftEdgeXPos = firstChildLeftEdge.position.x;
            float lastChildRightEdgeXPos = lastChildRightEdge.position.x;

            float firstChildLeftEdgeXLocalPos = firstChildLeftEdge.localPosition.x + childFirst.transform.localPosition.x;
            float lastChildRightEdgeXLocalPos = lastChildRightEdge.localPosition.x + childLast.transform.localPosition.x;

            // When the view's right edge passes the last tile's right edge, the first tile moves
            // past it and becomes the last sibling, so sibling order keeps matching left-to-right
            // order for the next frame; the left case mirrors this.
            if (mainCamera.transform.position.x + screenWidth / 2 > lastChildRightEdgeXPos) {
                childFirst.transform.SetAsLastSibling();
                childFirst.transform.localPosition = new Vector3(lastChildRightEdgeXLocalPos + (objWidth / 2), childLast.transform.localPosition.y, childLast.transform.localPosition.z);
            } else if (mainCamera.transform.position.x - screenWidth / 2 < firstChildLeftEdgeXPos) {
                childLast.transform.SetAsFirstSibling();
                childLast.transform.localPosition = new Vector3(firstChildLeftEdgeXLocalPos - (objWidth / 2), childFirst.transform.localPosition.y, childFirst.transform.localPosition.z);
            }
        }
    }


    /// <summary>
    /// Runs after Update, so it sees this frame's camera position.
    /// </summary>
    void LateUpdate() {
        if (!m_Generated) {
            return;
        }

        foreach (GameObject obj in m_repeatObjects) {
            repositionChildObjects(obj);
        }
    }
}
