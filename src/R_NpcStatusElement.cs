/// <summary>
/// A serializable row of NPC stats; makeKey combines name, stage type, difficulty and level.
/// </summary>
[System.Serializable]
public class R_NpcStatusElement : BaseContainerElement
{
	public StageType _stageType;
	public StageDifficulty _stageDifficulty;
	public int _stageLevel;
	public int _hp;
	public NpcGrade _grade;
	public NpcType _npcType;

	public R_NpcStatusKey makeKey()
	{
		return new R_NpcStatusKey(name, _stageType, _stageDifficulty, _stageLevel);
	}
}
