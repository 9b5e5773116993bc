/// <summary>
/// How a price is paid: cash, gold or krw.
/// </summary>
public enum PriceType
{
	cash,
	gold,
	krw,
}
