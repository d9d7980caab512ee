/*
 * Rank list row for guild expedition actor rankings. RefreshCell turns a
 * GuildExpeditionActorRanking into a RankDataStruct for the base cell and remembers the actor id
 * and credit for clicks. It also swaps the row background sprite for the row whose actor matches
 * GameData.actorId.
 */
using UnityEngine;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;

public class GuildExpeditionRankCell : RankItemBase
{
    private long itemPlayId;
    int _score;


    protected override void OnClickCell(GameObject go)
    {
        // Rows with zero credit do not open the detail view.
        if(_score == 0)
        {
            return;
        }
        APIGame.viewManager.ShowView<GuildExpeditionRankDetailView>(itemPlayId);
    }

    public void RefreshCell(int row, GuildExpeditionActorRanking ranking)
    {
        string score;
        if (ranking.credit == 0)
        {
            // Zero credit shows the label followed by "--" instead of a number.
            score = APIGame.LOC_TEXT("LADDER_TEXT_03") + "--";
        }
        else
        {
            score = APIGame.LOC_TEXT("GUILD_EXPEDITION_006", ranking.credit);
        }
        string head = null;
        string headFram = null;
        if (ranking.actor.actorFace != null && ranking.actor.actorFace.resource != null)
        {
            head = ranking.actor.actorFace.resource.icon;
        }
        // The frame is only looked up when the cell has a frame image. A null name makes the base
        // RefreshCell leave the previous sprite in place.
        if (_headFrameImg != null)
        {
            if ((ranking.actor.actorTitle != null) && (ranking.actor.actorTitle.resource != null)
            && (!string.IsNullOrEmpty(ranking.actor.actorTitle.resource.icon)))
            {
                headFram = ranking.actor.actorTitle.resource.icon;
            }
        }
        RankDataStruct cellData = new RankDataStruct()
        {
            rankNum = ranking.ranking.ToString(),
            playerLevel = ranking.actor.level.ToString(),
            playerName = ranking.actor.name,
            score = score,
            headImg = head,
            headFrameImg = headFram,
        };

        RefreshCell(cellData);
        itemPlayId = ranking.actor.id;
        _score = ranking.credit;

        // A matching row gets the bg_language_2 background and any other row gets bg_language_1,
        // which also resets recycled cells.
        if (ranking.actor.id == GameData.actorId)
        {
            SetHight(true);
        }
        else
        {
            SetHight(false);
        }
    }

    private void SetHight(bool bYes)
    {
        if (bYes)
        {
            UIUtils.SetSprite(this.gameObject.GetComponent<Image>(), "bg_language_2");
        }
        else
        {
            UIUtils.SetSprite(this.gameObject.GetComponent<Image>(), "bg_language_1");
        }
    }

}
