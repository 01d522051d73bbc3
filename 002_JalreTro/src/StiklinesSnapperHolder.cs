/*
 * When a snapper is snapped silently and its truncated name is on the configured list, every
 * PhysicsBody on that snapper is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class StiklinesSnapperHolder : SnapperHolder
{
    [SerializeField] protected List<string> m_NamesOfNonUnssnapping = new List<string>();

    protected override void SnapSilent(Snapper snapper)
    {
        if (m_NamesOfNonUnssnapping.Contains(RegistratorNamesAndIds.TruncateId(snapper.name)))
        {
            foreach (var body in snapper.GetComponents<PhysicsBody>())
            {
                GameObjectHelper.Destroy(body);
            }
        }
    }
}
