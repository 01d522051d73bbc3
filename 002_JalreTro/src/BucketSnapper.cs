/*
 * Snapper subclass with no members of its own.
 */
using UnityEngine;

public class BucketSnapper : Snapper
{
}
