/*
 * Each press spawns a two-second particle effect and plays the configured sound at the object.
 */
using UnityEngine;

public class FireParticlesOnClick : InteractableObject
{
    [SerializeField]
    protected ParticleType m_Particles;
    [SerializeField]
    protected SoundType m_Sound;
    [SerializeField]
    protected bool m_UseTransformPosition;

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        base.ActionDown(mousePosition, index);

        var position = new Vector3(0.0f, 0.0f, 0.0f);

        position = transform.position;
        // The effect sits 0.05 lower in z than the object.
        position.z -= 0.05f;

        // By default the effect takes the tap's x and y. With m_UseTransformPosition it stays at
        // the object's position.
        if (!m_UseTransformPosition)
        {
            position.x = mousePosition.x;
            position.y = mousePosition.y;
        }

        ParticleManager.CreateEffect(m_Particles, position, 2.0f);

        SoundManager.Instance.CreateAudio(m_Sound.m_SoundEnum, 0.0f, false, gameObject.transform, true, null);
    }
}
