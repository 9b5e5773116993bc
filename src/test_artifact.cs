/*
 * Inspector entry for one test artifact slot, which TestModule copies into PlayerInventory.
 */
using UnityEngine;

[System.Serializable]
public class test_artifact
{
	public int _id;
	public int _exp;
}
