// Stand-in for the engine's mouse events on colliders (OnMouseDown/Drag/Up/UpAsButton/Enter/Over/Exit): once a frame,
// before Update, the pointer (the first finger, as phones simulate the mouse with touches, else the mouse) is cast
// from each enabled camera that holds it, deepest camera first, against the 2D colliders on the camera's culling layers;
// the messages go to the object hit, and the up/drag messages to the object pressed.
namespace UnityEngine
{
    internal static class MouseEvents
    {
        static GameObject s_Pressed, s_Over;

        internal static void Tick()
        {
            Vector3 pos = Input.mousePosition;
            bool down = Input.GetMouseButtonDown(0), held = Input.GetMouseButton(0);
            if (Input.touchCount > 0)
            {
                var t = Input.GetTouch(0);
                pos = t.position;
                down = t.phase == TouchPhase.Began;
                held = t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled;
            }
            // A phone has no hovering pointer: nothing to cast while no finger or button is down and nothing is hovered.
            if (Input.touchCount == 0 && !held && !Input.GetMouseButtonUp(0) && s_Over == null && s_Pressed == null) return;
            GameObject hit = null;
            var cams = Camera.allCameras;
            System.Array.Sort(cams, (a, b) => b.depth.CompareTo(a.depth));
            foreach (var cam in cams)
            {
                if (!cam.pixelRect.Contains(pos)) continue;
                var h = Physics2D.GetRayIntersection(cam.ScreenPointToRay(pos), cam.farClipPlane, cam.cullingMask & Physics2D.DefaultRaycastLayers);
                if (h.collider != null) { hit = h.collider.gameObject; break; }
            }
            if (down) { if (hit != null) { s_Pressed = hit; Send(hit, "OnMouseDown"); } }
            else if (!held) { if (s_Pressed != null) { if (hit == s_Pressed) Send(hit, "OnMouseUpAsButton"); Send(s_Pressed, "OnMouseUp"); } s_Pressed = null; }
            else if (s_Pressed != null) Send(s_Pressed, "OnMouseDrag");
            if (hit != s_Over)
            {
                if (s_Over != null) Send(s_Over, "OnMouseExit");
                if (hit != null) Send(hit, "OnMouseEnter");
            }
            if (hit != null) Send(hit, "OnMouseOver");
            s_Over = hit;
        }

        static void Send(GameObject go, string message)
        {
            if (go != null) go.SendMessage(message, SendMessageOptions.DontRequireReceiver);
        }

        internal static void ResetState() { s_Pressed = s_Over = null; }
    }
}
