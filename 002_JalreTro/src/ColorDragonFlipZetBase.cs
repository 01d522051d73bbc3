/*
 * Holds a single serialized flag, ZetInverse, for dragon parts to inherit.
 */
using UnityEngine;

public class ColorDragonFlipZetBase : AdvancedMonoBehaviour
{
    [SerializeField]
    public bool ZetInverse;
}
