/*
 * Sets up a skeleton character from its DataCharacter. Init lets the base set up first. If the
 * data asks for it, Init then picks dwarf or normal hand, foot and body art and tints the body.
 * The head is always attached. SetDwarf and ApplyCharacterColor both reach the skeleton through
 * Run, and both read every look fresh from Parameters on each call.
 */
using UnityEngine;

public class Character : CharacterBase {
	/// <summary>
	/// Name of the head prefab object that ApplyCharacterHead last applied.
	/// </summary>
	protected string m_HeadName;

    protected override void Init()
    {
        base.Init();

        if (Parameters().m_ReplaceHandsAndFoots)
        {
            // Dwarf art is chosen by runtime type alone, so only CharacterDwarf instances get the
            // dwarf hands, feet, body mesh and distortion layer.
            SetDwarf(this is CharacterDwarf);

            //Set color.
            ApplyCharacterColor();
        }

        //Set head characteristics.
        ApplyCharacterHead();
    }

	/// <summary>
	/// Hides CharacterBase.Parameters with the same parameters converted to DataCharacter, so
	/// callers holding a Character see the skeleton fields.
	/// </summary>
	public DataCharacter Parameters()
	{
		return GetConvertedParameters<DataCharacter>();
	}

	protected void ApplyCharacterColor()
	{
		Run<CharacterScelet>((CharacterScelet s) => {
			DataCharacter p = Parameters();

			// The body skin is optional and is tinted through a Renderer material, which in Unity
			// is a per-renderer copy. Each limb segment must carry a SpriteRenderer.
			if (s.m_BodySkin != null && s.m_BodySkin.GetComponent<Renderer>() != null)
			    s.m_BodySkin.GetComponent<Renderer>().material.color = p.m_BodyColor;
			
			s.m_LegR1.GetComponent<SpriteRenderer>().color = p.m_BodyColor;
			s.m_LegR2.GetComponent<SpriteRenderer>().color = p.m_BodyColor;
			s.m_LegR3.GetComponent<SpriteRenderer>().color = p.m_BodyColor;
			
			s.m_LegL1.GetComponent<SpriteRenderer>().color = p.m_BodyColor;
			s.m_LegL2.GetComponent<SpriteRenderer>().color = p.m_BodyColor;
			s.m_LegL3.GetComponent<SpriteRenderer>().color = p.m_BodyColor;
			
			s.m_ArmL1.GetComponent<SpriteRenderer>().color = p.m_BodyColor;
			s.m_ArmL2.GetComponent<SpriteRenderer>().color = p.m_BodyColor;
			s.m_ArmLHand.GetComponent<SpriteRenderer>().color = p.m_BodyColor;
			s.m_ArmR1.GetComponent<SpriteRenderer>().color = p.m_BodyColor;
			s.m_ArmR2.GetComponent<SpriteRenderer>().color = p.m_BodyColor;
			s.m_ArmRHand.GetComponent<SpriteRenderer>().color = p.m_BodyColor;
		});
	}

    protected virtual void ApplyCharacterHead()
    {
        // The head bone is found by this fixed hierarchy path, so renaming any node on it breaks
        // head placement.
        Transform head = transform.Find("Scaler/Model/Body1/Spine1/Spine2/Spine3/Head 1");
        CharacterHead ch = Parameters().m_HeadObject.GetComponent<CharacterHead>();
        ch.ApplyHeadNormal(head, this);
		m_HeadName = ch.name;
    }

	public void SetDwarf(bool value)
	{
		Run<CharacterAnimator>((CharacterAnimator s) => {
			s.EnableDistortionLayer(value);
		});

		Run<CharacterScelet>((CharacterScelet s) => {
			DataCharacter p = Parameters();

			s.m_LegR3.GetComponent<SpriteRenderer>().sprite = value == true ? p.m_DwarfFoot : p.m_Foot;
			s.m_LegL3.GetComponent<SpriteRenderer>().sprite = value == true ? p.m_DwarfFoot : p.m_Foot;
		
			s.m_ArmLHand.GetComponent<SpriteRenderer>().sprite = value == true ? p.m_DwarfHand : p.m_Hand;
			s.m_ArmRHand.GetComponent<SpriteRenderer>().sprite = value == true ? p.m_DwarfHand : p.m_Hand;

			if (s.m_BodySkin != null && s.m_BodySkin.GetComponent<SkinnedMeshRenderer>() != null)
				s.m_BodySkin.GetComponent<SkinnedMeshRenderer>().sharedMesh = value == true ? p.m_DwarfBody : p.m_Body;
		});
	}
}
