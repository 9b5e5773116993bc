/*
 * Holds a special bonus type and its value, which UIIngameFxManager queues and displays.
 */
using JsonFx.Json;
using UnityEngine;

public class UIGameSpecialBonus
{
    public GameSpecialBonusType type;
    public float                value;

    public UIGameSpecialBonus()
    {
    }

    public UIGameSpecialBonus(GameSpecialBonusType type, float value)
    {
        this.type   = type;
        this.value = value;
    }
}
