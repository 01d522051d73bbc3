/*
 * A bush snapper holder that registers itself under a key and saves its stand flag, reapplying
 * that flag silently after loading.
 */
using UnityEngine;

public class UnderBoxHiderCharacterSnapperHolder : HiddenBushSnapperHolderAnimation
{
	[SerializeField]
	protected string m_ObjectKey;

	protected override void Init()
	{
		base.Init();

		RegisterManager.Instance.GetComponent<SpecificKeyRegistrator>().Register(m_ObjectKey, this);
	}

	public override StateMicroSaveData GetState()
	{
		return new BoolMicroSaveData(){ValueB = m_Stand};
	}

	public override void ApplyState(StateMicroSaveData data)
	{
		BoolMicroSaveData state = (BoolMicroSaveData)data;

		// Only the flag is stored here; PostLoad applies it to the scene.
		m_Stand = state.ValueB;
	}

	public override void PostLoad()
	{
		base.PostLoad();

		SetStand(m_Stand, true);
	}
}
