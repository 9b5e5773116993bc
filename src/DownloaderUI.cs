/*
 * Shows download progress on optional UI widgets. Each setter checks for null, so any widget can
 * be left unassigned.
 */
using UnityEngine;
using System.Text;

public class DownloaderUI : MonoBehaviour
{
	public UISprite progressSprite;
	public UIProgressBar progressBar;
	public UILabel statusLabel;
	
	public void progress_Update( float percent )
	{
		if( progressSprite != null )
		{
			// percent is used as a 0 to 1 fill fraction.
			progressSprite.fillAmount = percent;
		}
		if( progressBar != null )
		{
			progressBar.value = percent;
		}
	}
	
	public void downloadCompleteUpdate( int current , int totalCount )
	{
		StringBuilder builder = new StringBuilder();
		
		// current 3 and totalCount 10 give "3 / 10".
		builder.AppendFormat( "{0} / {1}" , current , totalCount );
		
		setStatusLabel( builder.ToString() );
	}
	
	public void setStatusLabel( string text )
	{
		if( statusLabel != null )
		{
			statusLabel.text = text;
		}
	}
}
