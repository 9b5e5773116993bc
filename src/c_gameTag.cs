/// <summary>
/// Tag names kept in one place so code compares against shared constants instead of literals; each
/// string must match a tag defined in the Unity project for CompareTag to find it.
/// </summary>
public class c_gameTag
{
	
	/// <summary>
	/// Remover skips objects carrying the Npc or Player tag and leaves them in play.
	/// </summary>
	public static readonly string Npc = "Npc";
	public static readonly string Player = "Player";
    public static readonly string Enemy = "Enemy";
    public static readonly string NpcBullet = "NpcBullet";
    public static readonly string PlayerBullet = "PlayerBullet";
    public static readonly string BulletManager = "BulletManager";
    public static readonly string LandForm = "LandForm";
    public static readonly string Deco = "Deco";
    public static readonly string GeneralSpawner = "GeneralSpawner";
    public static readonly string StagePiece = "StagePiece";
    public static readonly string Stage = "Stage";

    public static readonly string Scene = "Scene";
    public static readonly string Utill = "Utill";
    public static readonly string Background = "Background";
    public static readonly string PlayerGun = "PlayerGun";
    public static readonly string PlayerWeapon = "PlayerWeapon";
    public static readonly string EnemyLifeStone = "EnemyLifeStone";
    public static readonly string PlayerLifeStone = "PlayerLifeStone";
}
