/// <summary>
/// Four values, numbered 0 to 3 in the order they are declared.
/// </summary>
public enum BackgroundMovementType
{
	OneMap,
	OneMap_Loop,
	LastMap_Stop,
	LastMap_Loop,
}
