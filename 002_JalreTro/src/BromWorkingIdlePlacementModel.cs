using UnityEngine;

/// <summary>
/// Модель ожидания броненосца в полёте
/// </summary>
public class BromWorkingIdlePlacementModel : LeviathanInertionIdlePlacementModel
{
	
}
