/*
 * A GamePlayState whose Start, Update, OnMap and AutoSave do nothing, so none of the inherited
 * loading, map switching or saving runs through these calls.
 */
using UnityEngine;

public class EditorGamePlayState : GamePlayState
{
	
	public EditorGamePlayState(string worldName) : base(worldName) {}
	public EditorGamePlayState(string worldName, int index, float side) : base (worldName, index, side, false) {}
	
	public override void Start()
	{
		
	}
	
	public override void Update()
	{
		
	}
	
	public override void OnMap()
	{
		
	}

	public override void AutoSave()
	{
		
	}
}
