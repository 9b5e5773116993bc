using System.Collections.Generic;

public class CharacterInformationComparer : IComparer<CharacterInformation>
{
    public int Compare(CharacterInformation a, CharacterInformation b)
    {
        bool buyState1 = false;
        bool buyState2 = false;
        PlayerStatusManager.Instance.lobbyCharacterBuyStates.TryGetValue(a.id, out buyState1);
        PlayerStatusManager.Instance.lobbyCharacterBuyStates.TryGetValue(b.id, out buyState2);

        if (buyState1 == false && buyState2 == true)
        {
            return 1;
        }

        if (buyState1 == true && buyState2 == false)
        {
            return -1;
        }

        return CharacterIdCompare(a, b);
    }

    public int CharacterIdCompare(CharacterInformation a, CharacterInformation b)
    {
        if (a.id > b.id)
        {
            return 1;
        }

        if (a.id < b.id)
        {
            return -1;
        }

        return 0;
    }
}
