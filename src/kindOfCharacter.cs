/// <summary>
/// Playable character kinds, numbered from 1 (Alonso) to 6 (Nurse).
/// </summary>
public enum kindOfCharacter
{
	Alonso = 1,
	Princess,
	Marionette,
	Ninja,
	Robot,
	Nurse,
}
