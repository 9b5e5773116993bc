/*
 * Static lookup tables keyed by KindOfWeapon: the bullet prefab asset name, the weapon component
 * type and an optional extra action asset name. Unmatched kinds fall through to string.Empty or
 * null, so callers need to check the result. Several kinds share one component type and differ
 * only in bullet asset and base info. For example, blackCat uses Weapon_dna_S, nightmare and venus
 * use Weapon_R_Default, and thinice and succubus use Weapon_Talon.
 */
using System;

public static class WeaponDefinition
{
    /// <summary>
    /// Covers the same 25 kinds as getWeaponComponent, so a new weapon needs a case in both
    /// switches.
    /// </summary>
    public static string getWeaponAssetName(KindOfWeapon index)
    {
        switch (index)
        {
            case KindOfWeapon.Weapon_1000_Default: return "weaponbullet_1000_default";
            case KindOfWeapon.Weapon_1008_dna_S: return "weaponbullet_1008_dna_S";
            case KindOfWeapon.Weapon_1005_blackCat: return "weaponbullet_1005_blackCat";
            case KindOfWeapon.Weapon_1007_arrow: return "weaponbullet_1007_arrow";
            case KindOfWeapon.Weapon_1013_Boomerang: return "weaponbullet_1013_boomerang";
            case KindOfWeapon.Weapon_1010_javelin: return "weaponbullet_1010_javelin";
            case KindOfWeapon.Weapon_1009_Bunny: return "weaponbullet_1009_bunny";
            case KindOfWeapon.Weapon_1001_autoAiming: return "weaponbullet_1001_autoAiming";
            case KindOfWeapon.Weapon_1004_gatling: return "weaponbullet_1004_gatling";
            case KindOfWeapon.Weapon_1002_dna: return "weaponbullet_1002_dna";
            case KindOfWeapon.Weapon_1003_expand: return "weaponbullet_1003_expand";
            case KindOfWeapon.Weapon_1006_nightmare: return "weaponbullet_1006_nightmare";
            case KindOfWeapon.Weapon_1011_venus: return "weaponbullet_1011_venus";
            case KindOfWeapon.Weapon_1012_dot: return "weaponbullet_1012_dot";
            case KindOfWeapon.Weapon_1014_breath: return "weaponbullet_1014_breath";
            case KindOfWeapon.Weapon_1015_SupersonicWave: return "weaponbullet_1015_SupersonicWave";
            case KindOfWeapon.Weapon_1016_thinice: return "weaponbullet_1016_thinice";
            case KindOfWeapon.Weapon_1017_succubus: return "weaponbullet_1017_succubus";
            // The 15xx kinds use lowercase names without the number, unlike the 10xx entries
            // above.
            case KindOfWeapon.Weapon_1514_askalon: return "weaponbullet_askalon";
            case KindOfWeapon.Weapon_1506_numone: return "weaponbullet_numone";
            case KindOfWeapon.Weapon_1511_putShot: return "weaponbullet_putshot";
            case KindOfWeapon.Weapon_1512_icePol: return "weaponbullet_icepol";
            case KindOfWeapon.Weapon_1516_Talon: return "weaponbullet_talon";
            case KindOfWeapon.Weapon_1517_fannel: return "weaponbullet_fannel";
            case KindOfWeapon.Weapon_1518_yamato: return "weaponbullet_yamato";
        }
        // Returned for any kind without a case.
        return string.Empty;
    }

    /// <summary>
    /// Returns a Type, not an instance; null when the kind has no case.
    /// </summary>
    public static Type getWeaponComponent(KindOfWeapon index)
    {
        switch (index)
        {
            case KindOfWeapon.Weapon_1000_Default: return typeof(Weapon_R_Default);
            case KindOfWeapon.Weapon_1008_dna_S: return typeof(Weapon_dna_S);
            case KindOfWeapon.Weapon_1005_blackCat: return typeof(Weapon_dna_S);
            case KindOfWeapon.Weapon_1007_arrow: return typeof(Weapon_R_arrow);
            case KindOfWeapon.Weapon_1013_Boomerang: return typeof(Weapon_Boomerang);
            case KindOfWeapon.Weapon_1010_javelin: return typeof(Weapon_javelin);
            case KindOfWeapon.Weapon_1009_Bunny: return typeof(Weapon_Bunny);
            case KindOfWeapon.Weapon_1001_autoAiming: return typeof(Weapon_R_autoAiming);
            case KindOfWeapon.Weapon_1004_gatling: return typeof(Weapon_R_gatling);
            case KindOfWeapon.Weapon_1002_dna: return typeof(Weapon_R_dna);
            case KindOfWeapon.Weapon_1003_expand: return typeof(Weapon_R_expand);
            case KindOfWeapon.Weapon_1006_nightmare: return typeof(Weapon_R_Default);
            case KindOfWeapon.Weapon_1011_venus: return typeof(Weapon_R_Default);
            // The dot weapon reuses the breath firing behaviour.
            case KindOfWeapon.Weapon_1012_dot: return typeof(Weapon_breath);
            case KindOfWeapon.Weapon_1014_breath: return typeof(Weapon_breath);
            case KindOfWeapon.Weapon_1015_SupersonicWave: return typeof(Weapon_SupersonicWave);
            case KindOfWeapon.Weapon_1016_thinice: return typeof(Weapon_Talon);
            case KindOfWeapon.Weapon_1017_succubus: return typeof(Weapon_Talon);
            case KindOfWeapon.Weapon_1511_putShot: return typeof(Weapon_putShot);
            case KindOfWeapon.Weapon_1512_icePol: return typeof(Weapon_icePol);
            case KindOfWeapon.Weapon_1516_Talon: return typeof(Weapon_Talon);
            case KindOfWeapon.Weapon_1517_fannel: return typeof(Weapon_fannel);
            case KindOfWeapon.Weapon_1514_askalon: return typeof(Weapon_askalon);
            case KindOfWeapon.Weapon_1506_numone: return typeof(Weapon_numone);
            case KindOfWeapon.Weapon_1518_yamato: return typeof(Weapon_yamato);
        }
        return null;
    }

    /// <summary>
    /// Only six kinds have an action asset. Weapon_1021_ogre appears only here and gets no bullet
    /// asset or component from the two switches above.
    /// </summary>
    public static string getWeaponActionAssetName(KindOfWeapon index)
    {
        switch (index)
        {
            case KindOfWeapon.Weapon_1021_ogre: return "poison_dot";
            case KindOfWeapon.Weapon_1001_autoAiming: return "Core_1001";
            case KindOfWeapon.Weapon_1514_askalon: return "splash";
            case KindOfWeapon.Weapon_1517_fannel: return "fannel";
            case KindOfWeapon.Weapon_1512_icePol: return "iceExplosion";
            case KindOfWeapon.Weapon_1518_yamato: return "yamato";
        }
        // Empty means the weapon has no extra action asset.
        return string.Empty;
    }
}
