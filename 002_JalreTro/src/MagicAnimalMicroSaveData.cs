/// <summary>
/// Saved state of a magic animal: the prefab it became, the head name, clothes id and prefab it
/// came from, and the colour and add-on indices, where a negative add-on index means none.
/// </summary>
public class MagicAnimalMicroSaveData : StateMicroSaveData
{
	public string	NewPrefab;

    public string OldPrefab;

	public int		Clothes;

	public string	HeadName;
    
    public int Animal;

	public int		Color;

	public int		Head;

	public int		Wing;

	public int		Tail;

	public int		Ear;
}
