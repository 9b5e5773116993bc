/// <summary>
/// A serializable character entry, identified by index.
/// </summary>
[System.Serializable]
public class PlayerCharacter
{
	public int index;
}
