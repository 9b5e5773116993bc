/*
 * Sorts boss raid entries with non-null entries first, then by earlier close time, then by lower
 * level. Compare runs a chain of private steps, and each step moves on to the next only on a tie.
 */
using System.Collections.Generic;

public class UIBossRaidInfoComparer : IComparer<UIBossRaidInfo>
{
    public int Compare(UIBossRaidInfo a, UIBossRaidInfo b)
    {
        return nullCompare(a, b);
    }

    private int nullCompare(UIBossRaidInfo a, UIBossRaidInfo b)
    {
        if (a == null && b == null)
        {
            return 0;
        }

        // A set, b null returns -1, so a goes first.
        if (a != null && b == null)
        {
            return -1;
        }

        if (a == null && b != null)
        {
            return 1;
        }

        return closeTimeCompare(a, b);
    }

    private int closeTimeCompare(UIBossRaidInfo a, UIBossRaidInfo b)
    {
        if (a.closeTime < b.closeTime)
        {
            return -1;
        }

        if (a.closeTime > b.closeTime)
        {
            return 1;
        }

        return stageLevelCompare(a, b);
    }

    /// <summary>
    /// Equal levels return 0, so these entries count as equal.
    /// </summary>
    private int stageLevelCompare(UIBossRaidInfo a, UIBossRaidInfo b)
    {
        if (a.level < b.level)
        {
            return -1;
        }

        if (a.level > b.level)
        {
            return 1;
        }

        return 0;
    }
}
