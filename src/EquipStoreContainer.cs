using UnityEngine;

public struct EquipStoreElementKey
{
	public readonly ItemType _type;
	public readonly int _grade;

	public EquipStoreElementKey(ItemType type, int grade)
	{
		_type = type;
		_grade = grade;
	}
}

public class EquipStoreElement
{
	public ItemType _type = ItemType.none;
	public int _grade = 0;
	public int _sellPrice = 0;
	public int _levelupMax = 0;
	public int _feedExp = 0;
	public int _compoundPrice = 0;

	public void Clear()
	{
		_type = ItemType.none;
		_grade = 0;
		_sellPrice = 0;
		_levelupMax = 0;
		_feedExp = 0;
		_compoundPrice = 0;
	}
}
