/*
 * Reuses SnapperHolderGhost behaviour unchanged under its own type name.
 */
using UnityEngine;

public class SnapperHolderLavaHole : SnapperHolderGhost
{
    
}
