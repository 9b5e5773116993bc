/*
 * Inspector entry for one test weapon slot; TestModule copies its id, grade and experience, and an
 * id of -1 marks an empty slot.
 */
using UnityEngine;

[System.Serializable]
public class test_weapon
{
	public KindOfWeapon _id;
	public TestWeaponGrade _grade;
	public int _exp;
	public float _damage;
	public float _applyDamage;
	public float _applyEnchantWeight;
	public bool usingTestWeaponBaseInfo = false;
	public weaponBaseInfo _weaponBaseInfo;
}
