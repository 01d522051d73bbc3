/*
 * Elevators are keyed by the string form of their hash code. MoveToFloor passes the same floor and
 * silent flag to every registered elevator.
 */
using UnityEngine;
public class ElevatorsRegistrator : RegisterManagerModuleBase<Elevator> {
    public void Register(Elevator d) {
        Register(d.GetHashCode().ToString(), d);
    }
    public void Unregister(Elevator d) {
        Unregister(d.GetHashCode().ToString());
    }
    public void MoveToFloor(int floor, bool silent) {
        foreach (Elevator obj in m_ObjectsDic.Values) {
            obj.MoveToFloor(floor, silent);
        }
    }
}
