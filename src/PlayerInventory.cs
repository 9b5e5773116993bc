/// <summary>
/// An equipped item as built by PlayerBaseInformationManager: its base item index, exp and grade.
/// </summary>
[System.Serializable]
public class PlayerInventory
{
	public int index;
	public int exp;
	public int equipmentGrade;
}
