/// <summary>
/// Holds one selectable account's id, name, experience and cash.
/// </summary>
public class UISignFbInfo
{
    public int userId;
    public string userName;
    public int exp;
    public int cash;
}
