/*
 * Shows achievement-complete popups one at a time from a first-in-first-out list. Show appends an
 * entry and calls DoShow, which displays the head entry only while the panel is hidden.
 * OnOkButtonClick hides the panel, drops the head and shows the next one, so a list is worked
 * through one confirmation per entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIAchievementCompleteInformation
{
	public UIAchievementCompleteInformation( string title, string condition )
	{
		this.title		= title;
		this.condition 	= condition;
	}
	public string title;
	public string condition;
}

public class UIAchievementCompleteBox : MonoBehaviour
{
	public UIPanel 	panel;
	public UILabel	titleLabel;
	public UILabel	conditionLabel;
	public Animation openAni;
	
	public List<UIAchievementCompleteInformation> informations = new List<UIAchievementCompleteInformation>();

	public void Show( string title, string condtion )
	{
		informations.Add( new UIAchievementCompleteInformation( title, condtion ) );
		DoShow();
	}
	
	public bool IsShow()
	{
		if( panel == null ) return false;
		return NGUITools.GetActive( panel.gameObject );
	}

	public void DoShow()
	{
		if( informations.Count <= 0 ) return;
		// A visible panel is still showing the head entry, so a new entry just waits in the list
		// until OK is pressed.
		if( IsShow() ) return;
		
		ShowBox( informations[0].title, informations[0].condition );
	}

	public void ShowBox( string title, string condition )
	{
		if( titleLabel != null )
		{
			titleLabel.text =  title;
		}
		
		if( conditionLabel != null )
		{
			conditionLabel.text = condition;
		}

		NGUITools.SetActive( panel.gameObject, true );

		if( openAni != null )
		{
			openAni.Play();
		}
	}
	
	public void OnOkButtonClick()	
	{
		hide();
		if( informations.Count > 0 )
		{
			informations.RemoveAt( 0 );
		}
		DoShow();
	}
	
	/// <summary>
	/// Returns false and does nothing when no popup is visible; otherwise it acts like OK, which
	/// may open the next queued entry at once.
	/// </summary>
	public bool CheckAndHide()
	{
		if(  !IsShow() ) return false;
		OnOkButtonClick();

		return true;
	}
	
	void hide()         
	{
		NGUITools.SetActive( panel.gameObject, false );
	}
}
