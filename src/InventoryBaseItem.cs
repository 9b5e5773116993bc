/// <summary>
/// Holds only a name; NetworkManager passes one, or null, into InventoryGameItem.
/// </summary>
public class InventoryBaseItem
{
	public string name;
}
