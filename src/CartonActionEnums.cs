/// <summary>
/// Enums for npc actions and bullet fire. FireSupportType.Alarm is the only type
/// R_BulletManagerSupport acts on, and BulletManagerAlarm uses a FireSupportImageType index to pick
/// from its clipNames.
/// </summary>
public static class CartonActionEnums
{
	public enum ActionCheckCondition
	{
		position_Y,
		landform_Position_Y,
		time,
	}

	public enum ApplyTimeType
	{
		OneBullet,
	}

	public enum FireStyle
	{
		Once,
	}

	public enum FireSupportType
	{
		None,
		Alarm,
	}

	public enum FireSupportImageType
	{
	}

	public enum OnOffSwitch
	{
		OFF,
		ON,
	}

	public enum cEaseType
	{
		Linear,
	}

	public enum cLoopType
	{
		Incremental,
	}

	public enum pathAction
	{
		pause,
		play,
		complete,
	}

	public enum pathControl
	{
		speed,
	}
}
