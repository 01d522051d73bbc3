/*
 * Distinct snapper holder type for horse clothes, with no extra behaviour.
 */
using UnityEngine;

public class HorseClothesSH : SnapperHolder
{
}
