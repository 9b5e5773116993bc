/// <summary>
/// An enum that declares no members, leaving only its default zero value.
/// </summary>
public enum UISpriteNames
{
}
