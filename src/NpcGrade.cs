/// <summary>
/// Npc grades: four sizes, two item grades and two boss grades.
/// </summary>
public enum NpcGrade
{
	Small,
	Medium,
	Large,
	Ultra,
	Item,
	RandomItem,
	MiddleBoss,
	StageBoss,
}
