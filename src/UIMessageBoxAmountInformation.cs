/*
 * Holds a symbol string and an integer amount starting at zero.
 */
using UnityEngine;

public class UIMessageBoxAmountInformation
{
	public string symbol;
	public int amount = 0;

	public UIMessageBoxAmountInformation()
	{
	}
}
