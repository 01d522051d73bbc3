/*
 * Waits 2.5 seconds after eating resolves, then randomizes the parent's PandoraMashroom;
 * deactivating this GameObject before that cancels it.
 */
using System.Collections;
using UnityEngine;

public class PandoraMashroomEatResolve : MouthEaterResolve
{
    public override void Resolve()
    {
        StartCoroutine(EatMethod());
    }

    protected IEnumerator EatMethod()
    {
        yield return new WaitForSeconds(2.5f);

        GetParentObject().Run<PandoraMashroom>((m) =>
        {
            m.Randomize();
        });
    }
}
