/*
 * Save data that holds only the horse dragger's flip state.
 */
using UnityEngine;

public class HorseDraggerMSD : StateMicroSaveData
{
	public bool Flip;
}
