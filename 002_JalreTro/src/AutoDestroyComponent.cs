/*
 * Gives a dropped interactable an epoch drop time that is saved and restored with its state. It
 * also registers the object with AutoDestroyObjectsManager under the floor its position falls on.
 * An object that was never dropped, or was reset, keeps int.MaxValue, which makes it look dropped
 * far in the future.
 */
using UnityEngine;

public class AutoDestroyComponent : InteractableObject
{
	protected int m_DropTime = int.MaxValue;

	public void ObjectDrop()
	{
		m_DropTime = (int)EpochTime.GetTime();
	}

	public int GetTime()
	{
		return m_DropTime;
	}

	public override StateMicroSaveData GetState()
	{
		return new IntMicroSaveData() { ValueI = m_DropTime };
	}

	public override void ApplyState(StateMicroSaveData data)
	{
		var intData = (IntMicroSaveData)data;
		m_DropTime = intData.ValueI;
	}

	public void RegisterToManager()
	{
		// Unregistering first keeps the object from being listed twice, even if its floor has
		// changed since the last registration.
		UnregisterFromManager();
		AutoDestroyObjectsManager.Instance.Register(this);
	}

	public void UnregisterFromManager()
	{
		SafeRun(() => AutoDestroyObjectsManager.Instance.UnRegister(this));
	}

	public int GetFloor()
	{
		var floor = 0;
		// The floor stays 0 unless the lookup inside SafeRun assigns it.
		SafeRun(() => floor = CameraControll.Instance.GetComponent<CameraFloorer>().GetFloorByPosition(transform.position));
		return floor;
	}

	public override void ResetState()
	{
		base.ResetState();
		UnregisterFromManager();
		m_DropTime = int.MaxValue;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		UnregisterFromManager();
	}
}
