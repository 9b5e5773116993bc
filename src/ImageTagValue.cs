/// <summary>
/// Holds two strings, usually an atlas name followed by a sprite or tag name. They are given
/// directly or taken from enum values through ToString.
/// </summary>
public class ImageTagValue
{
    public string value0;
    public string value1;

    public ImageTagValue()
    {
    }

    public ImageTagValue(string value0, string value1)
    {
        this.value0 = value0;
        this.value1 = value1;
    }

    public ImageTagValue(UIAtlasNames value0, UISpriteNames value1)
    {
        this.value0 = value0.ToString();
        this.value1 = value1.ToString();
    }

    public ImageTagValue(UIAtlasNames value0, ImageTag value1)
    {
        this.value0 = value0.ToString();
        this.value1 = value1.ToString();
    }
}
