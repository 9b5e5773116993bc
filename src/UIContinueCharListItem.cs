/*
 * One character row of the continue list. UpdateInformation takes the character id at its index
 * from the manager, shows it as used when it cannot continue, and shows the selection mark. A
 * click on a usable row selects it and redraws the manager.
 */
using UnityEngine;

public class UIContinueCharListItem : MonoBehaviour
{
    public UICharIcon charIcon;
    public GameObject selectedMark;
    public UIContinueCharListManager manager;
    public int index = -1;

    int _charId;
    bool _usable;

    public void UpdateInformation(int newIndex)
    {
        index = newIndex;
        _charId = manager.items[index];

        // only an owned character not played yet in this run can continue it
        bool bought;
        // A character missing from lobbyCharacterBuyStates counts as not bought.
        PlayerStatusManager.Instance.lobbyCharacterBuyStates.TryGetValue(_charId, out bought);
        _usable = bought && !PlayerStatusManager.Instance.usedContiueCharList.Contains(_charId);

        if (charIcon != null)
        {
            charIcon.UpdateIcon(_charId, PlayerStatusManager.Instance.GetCharacterLevel(_charId));
            charIcon.SetUsed(!_usable);
        }

        NGUITools.SetActive(selectedMark, index == manager.selectedIdx);
    }

    public void OnClick()
    {
        if (!_usable) { return; }

        manager.selectedIdx = index;
        manager.clickedIdx = index;
        manager.UpdateUI();
    }
}
