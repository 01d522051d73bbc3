/*
 * Holds a hooked catch at the water level with the hooked animation, registering the controller
 * with the verlet system while active and removing it when the state ends.
 */
using UnityEngine;

public class FishingLineSnappedPlacementModel : FishingLinePlacementModelBase
{
    private float m_Time;

    public override void Construct()
    {
        base.Construct();

        m_Logic.PlayHookedAnimation();

        SetProcessing(true);

        // Add to verlet system
        m_Controller.RegisterToSystem(true);
        m_Atom.SetStable(true);
    }

    public override void Update() 
    {
        WaterLevelUpdate();

        m_Time += Time.deltaTime;
    }

    public override void Destruct() 
    {
        base.Destruct();

        SetProcessing(false);

        // Remove from verlet system
        m_Controller.RegisterToSystem(false);
        m_Controller.GetAtom().SetStable(false);
    }
}
