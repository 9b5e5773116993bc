/*
 * Fills one ranking row from the manager's item list by index. UpdateInformation looks up the
 * entry. The int overload turns the zero-based index into a one-based rank and formats the score.
 * The string overload picks the style: ranks 1 to 3 each get their own background and colour and
 * no rank text, and any other rank uses the last style.
 */
using UnityEngine;

public class UIRankingListItem : MonoBehaviour
{
    public UISprite backgroundSprite;
    public UILabel rankingLabel;
	public UILabel nameLabel;
	public UILabel scoreLabel;
	public UIRankingListManager manager;
	public int index = -1;

    ImageTag[] bgImgTags = new ImageTag[]
    {
        ImageTag.img_ranking_itemBg_1st,
        ImageTag.img_ranking_itemBg_2nd,
        ImageTag.img_ranking_itemBg_3rd,
        ImageTag.img_ranking_itemBg_other,
    };

    /// <summary>
    /// Label colours, in the same order as bgImgTags.
    /// </summary>
    Color32[] labelColor = new Color32[]
    {
        new Color32(247,169,17,255),
        new Color32(249,230,197,255),
        new Color32(225,160,78,255),
        new Color32(228,165,70,255),
    };

    UIRankingInfo _info = null;

	public void UpdateInformation(int newIndex)
	{
		index = newIndex;
		// An index at or past the end of the list leaves the row unchanged.
		if (manager == null || manager.items == null || manager.items.Count <= index) { return; }

		_info = manager.items[index];

		if (_info == null) { return; }

		UpdateUI(index, _info.name, _info.score);
	}

	public void UpdateUI(int ranking, string name, int score)
	{
        UpdateUI((ranking + 1).ToString(), name, CartonUnityHelper.SeperatedPointString(score));
	}

	public void UpdateUI(string ranking, string name, string score)
	{
        int linkIndex = 0;
        int.TryParse(ranking, out linkIndex);
        // Rank text "2" gives style index 1 and empty rank text. Text "7", or text that fails to
        // parse and so yields 0, gives style 3 and keeps the text.
        if (linkIndex > 0 && linkIndex < 4)
        {
            linkIndex--;
            ranking = string.Empty;
        }
        else
        {
            linkIndex = 3;
        }

        if (backgroundSprite != null)
        {
            CartonUnityHelper.ChangeIconImage(bgImgTags[linkIndex], backgroundSprite);
        }

        if (rankingLabel != null)
        {
            rankingLabel.color = labelColor[linkIndex];
            rankingLabel.text = ranking;
        }

		if (nameLabel != null)
		{
            nameLabel.color = labelColor[linkIndex];
			nameLabel.text = name;
		}

		if (scoreLabel != null)
		{
			scoreLabel.text = score;
		}
	}
}
