/*
 * This logic moves snakes in or out depending on how close characters are. Characters are
 * registered by DynamicObject id through the base class, and snakes are kept in a set. Any real
 * change to either group, or a flute player set down elsewhere (RefreshSnakesOutside), rebuilds a
 * per-floor list of character transforms and checks every snake again. If the nearest character
 * on a snake's floor is closer than m_MinDistanceForFlute in x,y, that snake gets MoveOut with
 * that character, and otherwise it gets MoveIn.
 */
using System.Collections.Generic;
using UnityEngine;

public class SnakeFluteLogic : CharacterRegistratorBase {
    protected Dictionary<int, List<Transform>> m_PositionsMap = new Dictionary<int, List<Transform>>();

    protected HashSet<SnakeGO> m_Snakes = new HashSet<SnakeGO>();

    [SerializeField]
    protected float m_MinDistanceForFlute;
    
    public void Register(SnakeGO d) {
        // Only a new snake triggers a recheck, so a duplicate register does nothing.
        if (m_Snakes.Add(d)) {
            RefreshSnake();
        }
    }
    public void Unregister(SnakeGO d) {
        if (m_Snakes.Remove(d)) {
            RefreshSnake();
        }
    }
    public override bool Register(CharacterBase d) {
        if (base.Register(d)) {
            RefreshSnake();
            return true;
        }
        return false;
    }
    public override bool Unregister(CharacterBase d) {
        if (base.Unregister(d)) {
            RefreshSnake();
            return true;
        }
        return false;
    }
    public void RefreshSnakesOutside() {
        RefreshSnake();
    }
    protected void RefreshSnake() {
        RebuildPositionsMap();

        foreach (SnakeGO s in m_Snakes) {
            Vector3 pos = s.transform.position;
            int floor = CameraControll.Instance.GetComponent<CameraFloorer>().GetFloorByPosition(pos);

            bool moveOut = false;
            Transform del = null;
            // A floor with no characters leaves moveOut false, so the snake moves in.
            if (m_PositionsMap.ContainsKey(floor)) {
                float minDist = float.MaxValue;
                foreach (Transform p in m_PositionsMap[floor]) {
                    float d = Vector2.Distance(p.position, (Vector2)pos);
                    if (minDist > d) {
                        minDist = d;
                        del = p;
                    }
                }
                // With a threshold of 2, a snake at (0,0) and characters at (1.5,0) and (3,0)
                // picks the one at 1.5, so it moves out with that character.
                moveOut = minDist < m_MinDistanceForFlute;
            }

            if (moveOut) {
                s.MoveOut(del);
            }
            else {
                s.MoveIn();
            }
        }
    }
    protected void RebuildPositionsMap() {
        m_PositionsMap.Clear();

        foreach (CharacterBase d in m_ObjectsDic.Values) {
            Vector3 pos = d.transform.position;
            int floor = CameraControll.Instance.GetComponent<CameraFloorer>().GetFloorByPosition(pos);
            if (!m_PositionsMap.ContainsKey(floor)) {
                m_PositionsMap[floor] = new List<Transform>();
            }
            // The lists hold transforms, but the map is rebuilt on every refresh, so the positions
            // read come from the current check.
            m_PositionsMap[floor].Add(d.transform);
        }
    }
}
