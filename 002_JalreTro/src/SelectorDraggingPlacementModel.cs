/*
 * Turns a press in the selection window into either scrolling or picking a character. On press it
 * records the start point, the time and the character under the pointer. While held, it scrolls
 * the window by horizontal movement and, once a hold or an upward pull qualifies, forces a press
 * onto that character. Release restores both flags and switches to the "IdleGround" placement
 * model.
 */
using UnityEngine;

public class SelectorDraggingPlacementModel : StandardDynamicPlacementModel
{
	protected CharacterBase m_CharacterUnderMouse;
	protected float m_Time;
	protected Vector2 m_Displace;
	protected Vector3 m_StartDragPosition;
	protected int m_Index;

	public override void InputActionDown (Vector2 worldPos, int index)
	{
		m_Index = index;
		Vector3 startReplacePosition = GetTransform().localPosition;
		m_StartDragPosition = worldPos;
		// The target is found once per press; later movement never changes which character can be
		// picked.
		m_CharacterUnderMouse = GetCharacterUnderMouse(worldPos);
		m_Time = Time.time;
		m_Displace = Vector2.zero;
	}
	
	public override void InputActionStay (Vector2 worldPos)
	{
		ProcessMovement(worldPos);
	}
	
	public override void InputActionUp (Vector2 worldPos)
	{
		m_CanDrag = true;
		m_CanSwitch = true;
		m_CharacterUnderMouse = null;

		this.Run<BehaviourModelBase>(c => c.CreatePlacementModel("IdleGround", string.Empty));
	}

	protected virtual void ProcessMovement (Vector3 mousePosition)
	{
		if (m_CanDrag == false)
		{
			return;
		}

		// Because the start point is overwritten each call, delta is the movement since the
		// previous call, not since the press.
		Vector3 delta = mousePosition - m_StartDragPosition;
		m_StartDragPosition = mousePosition;
		
		// The window moves against the pointer: a move of +0.3 in x lowers the window position by
		// 0.3.
		CharacterSelection.Instance.WindowDisplace(CharacterSelection.Instance.GetWindowPosition() - delta.x, true);

		// x adds absolute horizontal travel, so back-and-forth still counts; y keeps its sign.
		// Moves (0.3, 0.2) then (-0.3, 0.4) give (0.6, 0.6), which satisfies the upward-pull rule
		// below.
		m_Displace += new Vector2(Mathf.Abs(delta.x), delta.y);

		if (!m_CanSwitch || m_CharacterUnderMouse == null)
		{
			return;
		}
		
		bool replace = false;
		
		// Hold: under 0.5 of horizontal travel and over 0.5 seconds since the press; it is checked
		// only while InputActionStay keeps calling.
		if (m_Displace.x < 0.5f && Time.time - m_Time > 0.5f)
		{
			replace = true;
		}

		// Pull: net y above 0.5 with under 1 of horizontal travel.
		if (m_Displace.y > 0.5f && m_Displace.x < 1f)
		{
			replace = true;
		}

		if (!replace)
		{
			return;
		}
		
		// Hands the press to the character itself; clearing both flags stops scrolling and keeps
		// this from firing twice before release.
		InputProcess.Instance.ForceObjectDown(m_CharacterUnderMouse.gameObject, mousePosition, m_Index);
		m_CanDrag = false;
		m_CanSwitch = false;
	}

	protected bool m_CanSwitch = true;
	protected bool m_CanDrag = true;

	protected CharacterBase GetCharacterUnderMouse (Vector2 position)
	{
		if (CharacterSelection.Instance.IsOpened() == false)
		{
			// With the window closed, nothing can be picked and the press only scrolls.
			return null;
		}

		var characterList = CharacterSelection.Instance.GetCharacters();
		
		foreach (var c in characterList)
		{
			// Selection bodies are switched on just for this ray and off right after it, so
			// outside the query they stay disabled.
			c.RunChilds<PhysicsSelectionBody>(b => b.SetOwnEnable(true));
		}

		var list = PhysicsBroadphase.Instance.Ray(position, PhysicsBodyType.Click);

		foreach (var c in characterList)
		{
			c.RunChilds<PhysicsSelectionBody>(b => b.SetOwnEnable(false));
		}

		// The first hit whose root has a CharacterBase that IsInGui wins, in the order the ray
		// returns them.
		foreach (var x in list)
		{
			CharacterBase c = x.GetRoot().GetComponent<CharacterBase>();

			if (c != null && c.IsInGui())
			{
				return c;
			}
		}

		return null;
	}
}
