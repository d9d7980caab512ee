/*
 * A ranking table cell for players. InitComponent finds the texts and images by index and adds and
 * initializes a PlayerHeadCard on the first object when it has none. RefreshCell then fills the
 * row from a RankPlayerVO, using the sort type to decide how much of the row is written.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankListCell : TableViewCell
{
    public UIText       rankNumText;
    public new UIText   nameText;
    public UIText       guildText;
    public UIText       sortTypeText;
    public UIText       numText;

    public Image        guildIcon;
    public Image        playerGuildIcon;
    public Image        itemBG;
    public Image        rankBG;

    public PlayerHeadCard playerHead;
    

    /// <summary>
    /// Proxies the minHeight of this object's LayoutElement, so the cell needs that component.
    /// </summary>
    public float height
    {
        get { return this.GetComponent<LayoutElement>().minHeight; }
        set { this.GetComponent<LayoutElement>().minHeight = value; }
    }

    public void InitComponent()
    {
        UIComponents ui = this.gameObject.GetComponent<UIComponents>();
        rankNumText = ui.texts[0] as UIText;
        nameText = ui.texts[1] as UIText;
        guildText = ui.texts[2] as UIText;
        sortTypeText = ui.texts[3] as UIText;
        numText = ui.texts[4] as UIText;
        playerGuildIcon = ui.images[1] as Image;
        itemBG = ui.images[2] as Image;
        rankBG = ui.images[4] as Image;
        if (ui.objs[0].GetComponent<PlayerHeadCard>() == null)
        {
            playerHead = ui.objs[0].AddComponent<PlayerHeadCard>();
            playerHead.Initialize();
        }

    }

    public void RefreshCell(RankPlayerVO vo, int sortType, string titleText)
    {
        // Ranks 1 to 3 show a badge whose sprite name is built from the rank; for example, rank 2
        // gives "guild_chest_rank2". Rank 0, negative ranks and ranks above 3 hide the badge.
        if (vo.ladderRank <= 3 && vo.ladderRank > 0)
        {
            rankBG.gameObject.SetActive(true);
            UIUtils.SetSprite(rankBG, "guild_chest_rank" + vo.ladderRank);
        }
        else
        {
            rankBG.gameObject.SetActive(false);
        }

        nameText.text = vo.name;

        // Only sort types 0 and 1 fill the rest of the row. For any other value, just the badge
        // and name change, and the other fields keep their previous contents.
        if (sortType == 0 || sortType == 1)
        {
            // The local actor's own row gets a different background sprite from everyone else's.
            if (vo.id == GameData.actor.id)
            {
                UIUtils.SetSprite(itemBG, "bg_language_2");
            }
            else
            {
                UIUtils.SetSprite(itemBG, "item_production_bg");
            }

            // A null or empty guild name falls back to a localized text.
            if (string.IsNullOrEmpty(vo.guildName))
            {
                guildText.text = APIGame.LOC_TEXT("ARENA_TEXT_44");
            }
            else
            {
                guildText.text = vo.guildName;
            }


            // With no guild icon, the icon image is hidden instead of keeping an old sprite.
            if (vo.guildIcon != null)
            {
                playerGuildIcon.gameObject.SetActive(true);
                UIUtils.SetSprite(playerGuildIcon, vo.guildIcon.icon);
            }
            else
            {
                playerGuildIcon.gameObject.SetActive(false);
            }

            // The head card gets face, title, level and country. The caller's titleText becomes
            // the sort type label shown with the score.
            playerHead.UpdatePrefab(vo.face, vo.title, vo.level, vo.country);
            sortTypeText.text = titleText;
            numText.text = vo.ladderScore.ToString();
            rankNumText.text = vo.ladderRank.ToString();
        }
    }


}
