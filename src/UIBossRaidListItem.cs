/*
 * Fills one boss raid row from manager.items and keeps its remaining-time label ticking.
 * UpdateInformation sets the name, gradient and sprites, then starts a coroutine that refreshes
 * the time once a second until it reaches zero. OnClick enters the dungeon only inside the open
 * window; otherwise it shows a message and refreshes the list.
 */
using UnityEngine;
using System.Collections;
using System;

public class UIBossRaidListItem : MonoBehaviour 
{
	/// <summary>
	/// Epoch base shifted by the same nine hours that is added to UtcNow below, so closeTime
	/// seconds and the current time are on one scale.
	/// </summary>
	private readonly DateTime _startTime = new DateTime( 1970, 1, 1, 0, 0, 0 ).AddHours( 9.0f );
	
	public UILabel nameLabel;
	public UILabel leftTimeLabel;
	public UISprite backgroundSprite;
	public UISprite landmarkSprite;
	
	public UIBossRaidListManager manager;
	
	public int index = -1;
	
	private UIBossRaidInfo _info;
	private DateTime _closeTime;
	private TimeSpan _leftTime;
	
	public void UpdateInformation( int newIndex )
	{
		index = newIndex;
		if( manager != null ) 
		{
			_info = manager.items[index];
		}
		else 
		{
			_info = null;
		}
		
		if( _info == null ) return;
		
		if( nameLabel != null ) 
		{
			nameLabel.text = Localization.Get( _info.UIInfo.nameLocalTag );
			nameLabel.gradientTop = _info.UIInfo.nameGradientTopColor;
			nameLabel.gradientBottom = _info.UIInfo.nameGradientBottomColor;
		}
		
		if( backgroundSprite != null ) 
		{
			CartonUnityHelper.ChangeIconImage( _info.UIInfo.backgroundImageTag, backgroundSprite );
		}
		
		if( landmarkSprite != null ) 
		{
			CartonUnityHelper.ChangeIconImage( _info.UIInfo.landmarkImageTag, landmarkSprite );
		}
		
		updateLeftTimeLabel();
		// Started by name; OnDisable stops it with StopAllCoroutines, and OnEnable only redraws
		// the label without restarting it.
		StartCoroutine( "doUpdateLeftTimeLabel" );
	}
	
	public void OnClick() 
	{
		if( manager == null ) return;
		double curTime = CartonUnityHelper.ConvertToUnixTimeStampKorea(System.DateTime.UtcNow.AddHours(9.0f));
		if( curTime < _info.openTime || curTime > _info.closeTime )
		{
			UIMessageBox.showOk( Localization.Get( LocalizationTag.UI_MESSAGE_CANNOTENTER ), Localization.Get( LocalizationTag.UI_MENU_OK ), () =>
			{
				if( manager != null )
				{
					manager.RefreshUI();
				}
			});
			return;
		}
		manager.SpecialDungeonButtonClick( index );
	}
	
	void OnEnable() 
	{
		OnLocalize();
	}
	
	void OnDisable() 
	{
		StopAllCoroutines();
	}
	
	void OnLocalize()
	{
		if( _info == null ) return;
		if( nameLabel != null ) 
		{
			nameLabel.text = Localization.Get( _info.UIInfo.nameLocalTag );
		}
		updateLeftTimeLabel();
	}
	
	void updateLeftTimeLabel() 
	{
		if( leftTimeLabel == null || _info == null ) return;
		
		_closeTime = _startTime.AddSeconds( _info.closeTime );
		_leftTime = _closeTime - System.DateTime.UtcNow.AddHours( 9.0f );
		
		string message = string.Empty;
		if( _leftTime.TotalMinutes <= 0 )
		{
			message = string.Format( Localization.Get( LocalizationTag.UI_MENU_REMAININGTIME ), 0, 0, 0 );
		}
		else 
		{
			// One minute is added so a partial minute rounds up: 1h 30m 20s left shows as 1 hour
			// 31 minutes.
			TimeSpan displayTime = _leftTime.Add( TimeSpan.FromMinutes( 1.0f ) );
			message = string.Format( Localization.Get( LocalizationTag.UI_MENU_REMAININGTIME ), displayTime.Days, displayTime.Hours, displayTime.Minutes );	
		}
		leftTimeLabel.text = message;
	}
	
	IEnumerator doUpdateLeftTimeLabel() 
	{
		if( _info == null ) yield break;
		
		while( _leftTime.TotalMinutes > 0 )
		{
			yield return new WaitForSeconds( 1.0f );
			updateLeftTimeLabel();
		}
		// Final pass after the loop so the label settles at zero.
		updateLeftTimeLabel();
	}
}
