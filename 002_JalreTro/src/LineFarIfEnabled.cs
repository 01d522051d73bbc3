/*
 * A LineFar variant moved only through Down. Enabling places the lines at the near offset, and
 * Down switches between far and near. Its own press, release and load handlers are empty, but
 * disabling still resets to zero through the base.
 */
using UnityEngine;
using UnityEngine.Serialization;

#pragma warning disable 0414
#pragma warning disable 0109
#pragma warning disable 0162
#pragma warning disable 0169
#pragma warning disable 0219
#pragma warning disable 1584
#pragma warning disable 1591
#pragma warning disable 1573
public class LineFarIfEnabled : LineFar
{
    protected void OnEnable()
    {
        SetFar(FarType.Near);
    }

    public void Down(bool d)
    {
        if (d)
        {
            SetFar(FarType.Far);
        }
        else
        {
            SetFar(FarType.Near);
        }
    }

    public override void ActionDown(Vector3 mousePosition, int index)
    {
    }

    public override void ActionUp(Vector3 mousePosition)
    {
    }

    public override void PostLoad()
    {
    }
}
