public enum ShopCategory
{
	etc,
}
