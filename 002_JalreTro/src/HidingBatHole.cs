/*
 * A hole a bat hides in. The BatSnapper recognises it and shrinks itself into it; the hole only
 * accepts bats by the usual holder rules.
 */
using UnityEngine;

public class HidingBatHole : SnapperHolder
{
}
