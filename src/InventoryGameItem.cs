/// <summary>
/// An inventory entry: uid identifies it, and index, grade, amount and exp describe it (exp starts
/// at 0). The name comes from the base item, or is empty without one.
/// </summary>
public class InventoryGameItem
{
	InventoryBaseItem _baseItem;
	public ItemType currentType;
	public int uid;
	public int index;
	public int grade;
	public int amount;
	public int exp;

	public InventoryGameItem(InventoryBaseItem baseItem, ItemType type, int uid, int index, int grade, int amount)
	{
		_baseItem = baseItem;
		this.currentType = type;
		this.uid = uid;
		this.index = index;
		this.grade = grade;
		this.amount = amount;
	}

	public string name
	{
		get { return _baseItem != null ? _baseItem.name : string.Empty; }
	}
}
