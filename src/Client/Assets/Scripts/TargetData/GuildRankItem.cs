/*
 * A ranking table cell for guilds that can be filled from either a RankGuildVO or a
 * GuildExpeditionRankingVO. InitComponent must run before any RefreshCell, since it finds the
 * texts and images by index, hides the member text and sets the localized sort label. Both
 * RefreshCell overloads write rank, name, score and icon, then call RefreshBG, which chooses a
 * background sprite by comparing the row's guild id with the current player's guild.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuildRankItem : TableViewCell
{
    public UIText       guildName;
    public UIText       memberText;
    public UIText       rankNumText;
    public UIText       sortTypeText;
    public UIText       numText;
    
    public Image        guildIcon;
    public Image        guildBG;

    public RankGuildVO  rankGuildVO;

    public void InitComponent()
    {
        UIComponents ui     = this.gameObject.GetComponent<UIComponents>();
        rankNumText         = ui.texts[0] as UIText;
        sortTypeText        = ui.texts[1] as UIText;
        numText             = ui.texts[2] as UIText;
        memberText          = ui.texts[3] as UIText;
        guildName           = ui.texts[4] as UIText;
        guildIcon           = ui.images[0] as Image;
        guildBG             = ui.images[1] as Image;

        memberText.gameObject.SetActive(false);
        sortTypeText.text   = APIGame.LOC_TEXT("RANK_LIST_011");

    }

    /// <summary>
    /// Reads and writes the minHeight of this object's LayoutElement, so the cell needs that
    /// component.
    /// </summary>
    public float height
    {
        get { return this.GetComponent<LayoutElement>().minHeight; }
        set { this.GetComponent<LayoutElement>().minHeight = value; }
    }

    public void RefreshCell(RankGuildVO vo)
    {
        rankGuildVO = vo;
        rankNumText.text     = vo.ladderRank.ToString();
        guildName.text       = vo.guildName;
        numText.text         = vo.ladderScore.ToString();

        // With no icon data, the icon keeps the sprite it had before.
        if (vo.guildIcon != null)
        {
            UIUtils.SetSprite(guildIcon, vo.guildIcon.icon);
        }
        RefreshBG(rankGuildVO.guildId);
    }

    public void RefreshCell(GuildExpeditionRankingVO vo)
    {
        rankNumText.text = vo.ranking.ToString();
        guildName.text = vo.guild.name;
        numText.text = vo.points.ToString();

        if (vo.guild.GuildIcon != null)
        {
            UIUtils.SetSprite(guildIcon, vo.guild.GuildIcon.icon);
        }
        RefreshBG(vo.guild.id);
    }

    private void RefreshBG(int _guildId)
    {
        // The row whose guild id matches the player's own guild gets a different background
        // sprite. When there is no actor guild, every row gets the default sprite.
        var actor = APIGame.viewModelManager.guildViewModel.guildDashboard.actorGuild;
        if (actor != null)
        {
            if (actor.guild.id == _guildId)
            {
                UIUtils.SetSprite(guildBG, "bg_language_2");
            }
            else
            {
                UIUtils.SetSprite(guildBG, "item_production_bg");
            }
        }
        else
        {
            UIUtils.SetSprite(guildBG, "item_production_bg");
        }
    } 
}
