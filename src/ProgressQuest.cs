/// <summary>
/// A player's progress in a quest: value is the count the server holds, added what was counted since and not sent yet.
/// </summary>
public class ProgressQuest
{
	public int id;
	public int step = 1;
	public int value;
	public int added;
	public int questMaxValue;
}
