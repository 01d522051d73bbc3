/*
 * ObjectInstanceCreator with nothing added; it creates items on touch from its list.
 */
using UnityEngine;

public class ObjectsListInstanceCreator : ObjectInstanceCreator
{
    
}
