/// <summary>
/// Two values: Nway is 0 and Circle is 1, by declaration order.
/// </summary>
public enum MuzzleEffectStyle
{
	Nway,
	Circle,
}
