/// <summary>
/// Tags that classify player, enemy, player bullet and stage piece objects.
/// </summary>
public enum gameTag
{
	Player,
	Enemy,
	PlayerBullet,
	StagePiece,
}
