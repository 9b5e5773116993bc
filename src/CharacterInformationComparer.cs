/*
 * Orders characters so those marked bought in the player's lobby buy-state table come before
 * unbought ones, then by ascending id within each group, giving a stable bought-first list.
 */
using System.Collections.Generic;

public class CharacterInformationComparer : IComparer<CharacterInformation>
{
    public int Compare(CharacterInformation a, CharacterInformation b)
    {
        bool boughtA = false;
        bool boughtB = false;
        // A character absent from the table leaves its flag false, so it sorts as unbought.
        PlayerStatusManager.Instance.lobbyCharacterBuyStates.TryGetValue(a.id, out boughtA);
        PlayerStatusManager.Instance.lobbyCharacterBuyStates.TryGetValue(b.id, out boughtB);

        if (boughtA == false && boughtB == true)
        {
            return 1;
        }

        if (boughtA == true && boughtB == false)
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
