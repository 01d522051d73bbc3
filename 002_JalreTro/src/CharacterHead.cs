/*
 * Holds a head template whose named children are cloned onto a character's head transform. Cloned
 * mouth and eyes are also wired into the character's CharacterEmotions and CharacterEyes. The
 * mouth copy must exist before its Animation can be handed to the emotions component, and the eyes
 * copy before SetEyes rebuilds its child list.
 */
using UnityEngine;

public class CharacterHead : AdvancedMonoBehaviour
{
	[SerializeField]
	protected DataCharacterBase m_Parameters;
	
	public DataCharacterBase Parameters()
	{
		return m_Parameters;
	}
	
	public void ApplyHeadNormal(Transform head, Character character)
	{
		CopyTransforms(head, "HatTrigger", Vector3.zero, 1f);
		CopyTransforms(head, "FaceTrigger", Vector3.zero, 1f);
		CopyTransforms(head, "EyesMarkers", Vector3.zero, 1f);
		CopyTransforms(head, "NormalHead", Vector3.zero, 1f);
		
		Transform mouth = CopyTransforms(head, "Mouth", Vector3.zero, 1f);

		character.Run<CharacterEmotions>((e) =>
		{
			Animation a = null;

			// If the mouth has several Animation children, the last one visited wins.
			mouth.StaticRunChilds<Animation>((an) =>
			{
				a = an;
			});

			e.SetAnimation(a);
		});
		
		Transform eyes = CopyTransforms(head, "Eyes", Vector3.zero, 1f);
		
		character.Run<CharacterEyes>((e) =>
		{
			e.SetEyes(eyes);
		});
		
		CopyTransforms(head, "Hairs", Vector3.zero, 1f);
	}
	
	/// <summary>
	/// Returns the clone, or null when this template has no child at objectPath.
	/// </summary>
	public Transform CopyTransforms(Transform head, string objectPath, Vector3 disp, float scale)
	{
		Transform mouthAnimations = transform.Find(objectPath);

		if (mouthAnimations != null)
		{
			GameObject newMouth = Instantiate(mouthAnimations.gameObject) as GameObject;
			
			// Activated because template children may be stored inactive.
			newMouth.SetActive(true);
			
			newMouth.transform.parent = head;
			// The local pose is assigned after parenting, so the copy matches the template's local
			// layout. For example, position (1,0,0), disp (0,1,0) and scale 2 give (2,2,0).
			newMouth.transform.localPosition = mouthAnimations.localPosition * scale + disp * scale;
			newMouth.transform.localEulerAngles = mouthAnimations.localEulerAngles;
			newMouth.transform.localScale = mouthAnimations.localScale * scale;
			
			return newMouth.transform;
		}
		
		return null;
	}
}
