/// <summary>
/// Item categories; only weapon can count as max level in InventoryItemComparer.
/// </summary>
public enum ItemType
{
	none,
	weapon,
	artifact,
	etc,
}
