/*
 * Picks the fishing hook's next state and hands out catches. When a collider enters, it splashes
 * and switches to the water or snapped state, or drops to ground idle; the water state later calls
 * CatchLoot, which snaps a new object onto the hook. It also cross-fades the hook animations the
 * states ask for.
 */
using UnityEngine;

public class FishingLogic : InteractableObject 
{
    [SerializeField]
    protected FishingLineDynamicBehaviour m_Behaviour;
    [SerializeField]
    protected ObjectInstanceCreator m_Creator;
    [SerializeField]
    protected SnapperHolder m_SnapperHolder;
    [SerializeField]
    protected Animation m_HookAnimation;

    public override void ColliderEnters(PhysicsBody p)
    {
        // Anything not named GroundCollider counts as water.
        if(p.name == "GroundCollider")
        {
            OnFeltOnGround();
        }
        else
        {
            OnFeltIntoWater();
        }
    }

    #region External Events

    protected void OnFeltIntoWater()
    {
        // Creates water splash effect particle
        ParticleManager.CreateEffect( ParticleType.WaterSplashEffect, m_SnapperHolder.transform.position, 2 );


        SoundManager.Instance.CreateAudio(CastleSounds.WaterSplash, 0.0f, false, transform);

        // Return to idle or snapped state based on snapped object state
        if (m_SnapperHolder.GetAnySnappedSnapper() != null)
        { 
            m_Behaviour.CreatePlacementModel("SnappedFish");
        }
        else
        {
            m_Behaviour.CreatePlacementModel("WaterIdle");
        }
    }

    protected void OnFeltOnGround()
    {
        // Returns to idle state if ground reached
        m_Behaviour.CreatePlacementModel("GroundIdle");
    }

    #endregion

    public void CatchLoot()
    {
        // Only one catch at a time: an occupied hook makes this a no-op.
        if (m_SnapperHolder.GetAnySnappedSnapper() == null)
        {
            GameObject instance = m_Creator.CreateObject();
            m_SnapperHolder.FastSnap(instance.GetComponent<Snapper>());

            m_Behaviour.CreatePlacementModel("SnappedFish");
        }
    }

    public void PlayIdleAnimation()
    {
        m_HookAnimation.CrossFade("HookIdle", 0.5f);
    }

    public void PlayWaveAnimation()
    {
        m_HookAnimation.CrossFade("HookWave", 0.5f);
    }

    public void PlayHookedAnimation()
    {
        // The int Range excludes its upper bound, so this picks HookAnimation1 or HookAnimation2.
        m_HookAnimation.CrossFade("HookAnimation" + UnityEngine.Random.Range(1, 3), 0.5f);
    }

    public Vector3 GetAnimationDisplacement()
    {
        // The animated hook's offset, which the water states add on top of the line position.
        return m_HookAnimation.transform.localPosition;
    }
}
