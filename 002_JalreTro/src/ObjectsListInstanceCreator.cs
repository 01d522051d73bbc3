/*
 * ObjectInstanceCreator with nothing added; it creates items on touch from its list.
 */
using UnityEngine;
using CastleRaider;

public class ObjectsListInstanceCreator : ObjectInstanceCreator
{
    
}
