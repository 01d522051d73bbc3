/// <summary>
/// Класс-гравитация-перемещения скейтборда-броненосца
/// </summary>
public class BromGravityPlacementModel : LeviathanInertionGravityPlacementModel
{
}
