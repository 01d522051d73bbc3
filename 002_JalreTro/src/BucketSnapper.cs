/*
 * Snapper subclass with no members of its own.
 */
using UnityEngine;
using DG.Tweening;
using Core.SafeOperations;

public class BucketSnapper : Snapper
{
}
