/*
 * Plays one of three random animations, with a matching sound, when a mushroom is clicked. Its
 * physics bodies are disabled for four seconds so it cannot be clicked again meanwhile. Afterwards
 * the animation is reversed and the bodies are re-enabled.
 */
using UnityEngine;
using System.Collections;

public class MushroomClick : InteractableObject {
    [SerializeField] protected Animation m_Animations;
	[SerializeField] protected SoundType[] m_SoundFX;
    string m_currentAnim;
    public override void ActionDown(Vector3 mousePosition, int index) {
        base.ActionDown(mousePosition, index);
        RandomAnimation();
    }

    private void RandomAnimation() {
        this.RunChilds((PhysicsBody b) => b.EnableBy(false, GetHashCode().ToString()));
        StartCoroutine("resetShroom");
        // Random.Range with int bounds excludes 3, giving 0 to 2; m_SoundFX must therefore hold at
        // least three entries.
        int rand = Random.Range(0, 3);
        if (rand ==0 ) {
            m_currentAnim = "Mshr_Shake";
        }
        if (rand == 1)
        {
            m_currentAnim = "Mshr_Puff";
        }
        if (rand == 2)
        {
            m_currentAnim = "Mshr_Bloon";
        }

        m_Animations.Play(m_currentAnim);
		SoundManager.Instance.CreateAudio(m_SoundFX[rand].m_SoundEnum, 0f, false, transform);
    }

    IEnumerator resetShroom()
    {
        yield return new WaitForSeconds(4);
        // Shake needs no reverse clip. The same hash key used to disable the bodies is used here
        // to re-enable them.
        if (m_currentAnim != "Mshr_Shake")
        {
            m_Animations.Play(m_currentAnim + "Reverse");
        }

        this.RunChilds((PhysicsBody b) => b.EnableBy(true, GetHashCode().ToString()));
    }
}
