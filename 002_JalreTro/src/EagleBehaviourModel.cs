/*
 * Declares the eagle behaviour model; its constructor adds nothing to the inherited setup.
 */
using UnityEngine;

public class EagleBehaviourModel : LeviathanInertionCharacterBehaviourModel
{

    public EagleBehaviourModel() : base()
    {

    }
}
