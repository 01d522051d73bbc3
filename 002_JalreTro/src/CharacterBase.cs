/*
 * Base for draggable characters. While dragged, a character switches between the selection panel
 * and the scene depending on whether the pointer is over the selector area, and it keeps m_InGui
 * in step with CharacterSelection. It can also build MagicAnimalMicroSaveData from its current
 * head, clothes and prefab id, and then ask MagicAnimalManager to turn it into a magic animal or
 * back again.
 */
using UnityEngine;

public class CharacterBase : InteractableObjectWithParameters
{
    /// <summary>
    /// When false, dragging never moves the character between panel and scene; every drag step goes
    /// to CharacterSelection instead.
    /// </summary>
    protected bool m_AutoGuiGameChange = true;
    protected bool m_InGui = false;

    protected override void Init()
    {
        base.Init();
    }

    public CharacterSize GetCharacterSizeType()
	{
		return CharacterSize.Normal;
	}

	public override void ActionStay(Vector3 mousePosition)
	{
		base.ActionStay (mousePosition);

		// With auto switching on, a panel character dragged outside the selector area moves to the
		// game, and a game character dragged into the area moves to the panel. Otherwise a panel
		// character keeps feeding drag steps to the selection, and a game character outside the
		// area gets only the base handling.
		bool selectorPosition = CameraControll.Instance.IsInSelectorArea(mousePosition);
		if (m_AutoGuiGameChange == true)
		{
			//In gui
			if (m_InGui == true)
			{
				if (selectorPosition == true)
				{
					CharacterSelection.Instance.ActionStay(mousePosition);
				}
				else
				{
					MoveCharacterToGame();
				}
			}
			else 
			{
				if (selectorPosition == true)
				{
					MoveCharacterToGui();
				}
			}
		}
		else 
		{
			CharacterSelection.Instance.ActionStay(mousePosition);
		}
	}

	public virtual void MoveCharacterToGame()
	{
		m_InGui = false;
		// The flag is cleared before CharacterSelection is told, and the character's current
		// position is passed as where it lands.
		CharacterSelection.Instance.MoveCharactersToGame(this, transform.position);
	}

	public virtual void MoveCharacterToGui()
	{
		m_InGui = true;
		CharacterSelection.Instance.MoveCharacterToGui(this);
	}

	public bool IsInGui()
	{
		return m_InGui;
	}

	public void SetInGui(bool i)
	{
		m_InGui = i;
	}

	public DataCharacterBase Parameters()
	{
		return GetConvertedParameters<DataCharacterBase>();
	}

	public override void ResetState()
	{
		base.ResetState();
		m_InGui = false;
	}

	public void SetAutoGuiGameMoving(bool e)
	{
		m_AutoGuiGameChange = e;
	}

	/// <summary>
	/// Inspector button that always converts to "Magic_Ant", with colour and add-on indices left at
	/// zero. Clothes stays -1 unless a child CharacterClothes reports an id; if several report, the
	/// last one visited wins.
	/// </summary>
	[Sirenix.OdinInspector.Button("Magic animal")]
	public void DoConvertToMagicAnimalIfPossible()
	{
		if (Parameters() != null)
		{
			GameObject head = Parameters().m_HeadObject;

			MagicAnimalMicroSaveData magicParams = new MagicAnimalMicroSaveData();
			magicParams.NewPrefab = "Magic_Ant";
			magicParams.HeadName = head.name;
			magicParams.Clothes = -1;
			magicParams.OldPrefab = RegistratorNamesAndIds.TruncateId(GetComponent<DynamicObject>().GetId());
			Debug.Log(" > " + magicParams.OldPrefab);

			RunChildsObjectScope<CharacterClothes>((CharacterClothes c) => 
			{
				magicParams.Clothes = c.GetClothesId();
			});

			MagicAnimalManager.Instance.ConvertToMagicAnimal(this, magicParams);
		}
	}

	public DynamicObject DoConvertToMagicAnimalIfPossible(MagicLiquidParameters p)
	{
		string head = string.Empty;

		if (Parameters().m_HeadObject != null)
		{
			head = Parameters().m_HeadObject.name;
		}
		// A character that is already a magic animal takes head, clothes and origin prefab from
		// its saved data, so repeated conversions still carry the original character's details.
		if (this is MagicAnimalCharacter)
		{
			head = ((MagicAnimalCharacter)this).GetData().HeadName;
		}

		int clothesSource = -1;

		RunChildsObjectScope<CharacterClothes>((CharacterClothes c) =>
        {
            clothesSource = c.GetClothesId();
        });
		if (this is MagicAnimalCharacter)
		{
			clothesSource = ((MagicAnimalCharacter)this).GetData().Clothes;
		}
		

		if (GetComponent<DynamicObject>() == null)
		    return null;
		
		string oldPrefab = RegistratorNamesAndIds.TruncateId(GetComponent<DynamicObject>().GetId());
		
		if (this is MagicAnimalCharacter)
		{
			oldPrefab = ((MagicAnimalCharacter)this).GetData().OldPrefab;
		}
		
		string requiredPrefab = MagicAnimalManager.Instance.GetCharacterName(p.Type);
		bool alreadyMagic = false;
		
		if (this is MagicAnimalCharacter)
		{
			MagicAnimalMicroSaveData d = ((MagicAnimalCharacter)this).GetData();
			// Conversion is skipped when the target prefab and every requested choice equal the
			// current ones; applying the same MagicLiquidParameters twice returns null the second
			// time.
			alreadyMagic = d.Color == p.Color && d.Ear == p.Ears && d.Tail == p.Tail &&
			d.Wing == p.Wings && d.Head == p.Head && d.NewPrefab == requiredPrefab;
		}
		
		// Returns null when the head name is empty, when the manager maps the type to an empty
		// prefab name, or when nothing would change.
		if (head != string.Empty && requiredPrefab != string.Empty && alreadyMagic == false)
		{
			MagicAnimalMicroSaveData magicParams = new MagicAnimalMicroSaveData();
			magicParams.NewPrefab = requiredPrefab;
			magicParams.HeadName = head;
			magicParams.Clothes = clothesSource;
			magicParams.OldPrefab = oldPrefab;
			magicParams.Color = p.Color;
			magicParams.Ear = p.Ears;
			magicParams.Tail = p.Tail;
			magicParams.Wing = p.Wings;
			magicParams.Head = p.Head;
			
			return MagicAnimalManager.Instance.ConvertToMagicAnimal(this, magicParams);
		}

		return null;
	}

	public DynamicObject DoConvertCharacterBackIfPossible()
	{
		// Only magic animals convert back; any other character gets null.
		if (this is MagicAnimalCharacter)
		{
			return MagicAnimalManager.Instance.ConvertBackToCharacter((MagicAnimalCharacter)this);
		}
		
		return null;
	}
}
