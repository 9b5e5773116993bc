/// <summary>
/// Sorting layer names as strings, one for each gameSortingLayers member handled in the switch
/// below, each spelled exactly like its enum member. These names must match the sorting layers set
/// up in the Unity project, because renderers look layers up by name. convertString gives callers a
/// lookup that does not depend on enum formatting.
/// </summary>
public class c_gameSortingLayers
{
	
	public static readonly string background = "background";
    public static readonly string background_middle = "background_middle";
	public static readonly string Default = "Default";
	public static readonly string landform = "landform";
    public static readonly string landform_effect = "landform_effect";
    public static readonly string npc_Land = "npc_Land";
    public static readonly string effect_npc_land = "effect_npc_land";
    public static readonly string npc_air = "npc_air";
    public static readonly string effect_npc_air = "effect_npc_air";
    public static readonly string bullet_player = "bullet_player";
    public static readonly string burst = "burst";
    public static readonly string item = "item";
    public static readonly string player = "player";
    public static readonly string buff = "buff";
    public static readonly string bullet_effect = "bullet_effect";
    public static readonly string bullet_npc = "bullet_npc";

    /// <summary>
    /// Returns the same text as layer.ToString() for the sixteen listed members, which
    /// ParticleSortingLayer and TrailSortingLayer use directly; a new enum member therefore needs a
    /// string here and a matching project layer.
    /// </summary>
    public static string convertString(gameSortingLayers layer)
    {
        switch (layer)
        {
            case gameSortingLayers.background:
                return background;
            case gameSortingLayers.background_middle:
                return background_middle;
            case gameSortingLayers.Default:
                return Default;
            case gameSortingLayers.landform:
                return landform;
            case gameSortingLayers.landform_effect:
                return landform_effect;
            case gameSortingLayers.npc_Land:
                return npc_Land;
            case gameSortingLayers.effect_npc_land:
                return effect_npc_land;
            case gameSortingLayers.npc_air:
                return npc_air;
            case gameSortingLayers.effect_npc_air:
                return effect_npc_air;
            case gameSortingLayers.bullet_player:
                return bullet_player;
            case gameSortingLayers.burst:
                return burst;
            case gameSortingLayers.item:
                return item;
            case gameSortingLayers.player:
                return player;
            case gameSortingLayers.buff:
                return buff;
            case gameSortingLayers.bullet_effect:
                return bullet_effect;
            case gameSortingLayers.bullet_npc:
                return bullet_npc;
            // Any other value, including an undefined cast number, falls back to the Default layer
            // name.
            default:
                return Default;
        }
    }

}
