/*
 * Orders inventory items. With maxExp, weapons whose exp level reaches their grade's levelup max
 * come first; then higher grade, lower index, higher exp, and lastly lower uid, so items with
 * different uids never tie.
 */
using System.Collections.Generic;

public class InventoryItemComparer : IComparer<InventoryGameItem>
{
	public enum ArrangeOption
	{
		grade,
		maxExp,
	}

	ArrangeOption _option;

	public InventoryItemComparer(ArrangeOption option)
	{
		_option = option;
	}

	public int Compare(InventoryGameItem a, InventoryGameItem b)
	{
		// maxExp: items at their level max (ready for compound) first
		if (_option == ArrangeOption.maxExp)
		{
			// b is compared to a: with a maxed and b not, false.CompareTo(true) is -1, so a sorts
			// first.
			int result = IsMaxLevel(b).CompareTo(IsMaxLevel(a));
			if (result != 0)
			{
				return result;
			}
		}

		// higher grade first, then index, then more exp first
		if (a.grade != b.grade)
		{
			return b.grade.CompareTo(a.grade);
		}
		if (a.index != b.index)
		{
			return a.index.CompareTo(b.index);
		}
		if (a.exp != b.exp)
		{
			return b.exp.CompareTo(a.exp);
		}
		return a.uid.CompareTo(b.uid);
	}

	bool IsMaxLevel(InventoryGameItem item)
	{
		return item.currentType == ItemType.weapon && WeaponLevelupContainer.Instance.GetLevel(item.exp) >= EquipStoreContainer.Instance.getLevelupMax(item.currentType, item.grade);
	}
}
