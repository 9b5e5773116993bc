/*
 * Base for an inventory item menu. ShowToolTip records visibility and runs the initialze hook
 * once, on the first call. It then toggles the group object and calls setActive, setToolTip and
 * setIcon, which subclasses override.
 */
using UnityEngine;

public class UIInventoryItemMenuBase : MonoBehaviour
{
	public GameObject group;
	public bool isShow = false;
	protected bool _initializeFlag = false;

	public void ShowToolTip(bool show, InventoryGameItem item = null)
	{
		isShow = show;
		
		if (!_initializeFlag)
		{
			_initializeFlag = true;
			initialze();
		}

		NGUITools.SetActive(group, isShow);
		setActive(isShow);
		setToolTip(item);
		setIcon(item);
	}
	
	public virtual void Unload()
	{

	}
	
	protected virtual void initialze()
	{

	}

	protected virtual void setActive(bool show)
	{
		
	}
	
	protected virtual void setToolTip(InventoryGameItem item)
	{
		
	}
	
	protected virtual void setIcon(InventoryGameItem item)
	{
		
	}
}
