/// <summary>
/// Six shop categories, numbered 0 to 5 in the order they are listed.
/// </summary>
public enum ShopCategory
{
	etc,
	equipment,
	cash,
	gold,
	ap,
	package,
}
