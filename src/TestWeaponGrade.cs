/// <summary>
/// No named values are declared; a variable of this type defaults to 0.
/// </summary>
public enum TestWeaponGrade
{
}
