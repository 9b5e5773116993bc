/*
 * Describes equipment values per item type and grade as XML attributes. It also defines a key type
 * that compares type and grade together, so the pair can index a hash-based dictionary; Clear
 * resets an entry to none and zeros.
 */
using System.Xml.Serialization;

public class EquipStoreElement
{
    [XmlAttribute("type")]
    public ItemType _type;
    [XmlAttribute("grade")]
    public int _grade;
    [XmlAttribute("sell_price")]
    public int _sellPrice;
    [XmlAttribute("levelup_max")]
    public int _levelupMax;
    [XmlAttribute("feed_exp")] 
    public int _feedExp;
    [XmlAttribute("compound_price")]
    public int _compoundPrice;

	public void Clear()
	{
		_type = ItemType.none;
		_grade = 0;
		_sellPrice = 0;
		_levelupMax = 0;
		_feedExp = 0;
		_compoundPrice = 0;
	}
}

public class EquipStoreElementKey
{
    public ItemType _type = ItemType.none;
    public int _grade = 0;

    public EquipStoreElementKey(ItemType type, int grade) 
    { 
        this._type = type; 
        this._grade = grade; 
    }

    public override bool Equals(object obj)
    {
        EquipStoreElementKey other = obj as EquipStoreElementKey;
        return other != null && other._type == this._type && other._grade == this._grade;
    }

    public override int GetHashCode()
    {
        // Mixes the type's hash with the grade shifted left 16 bits, so grade 3 adds 0x30000. Keys
        // that differ only in grade usually land in different buckets, and Equals still makes the
        // final match.
        return this._type.GetHashCode() ^ (this._grade << 16);
    }
}
