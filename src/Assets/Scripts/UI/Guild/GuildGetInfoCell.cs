/*
 * Displays one guild member row in the guild info list. InitComponent resolves child widgets by
 * index from the UIComponents on this object and on the nested player head object, and RefreshCell
 * then fills them from an ActorGuildRecord. InitComponent must run once before any RefreshCell
 * call, because every field RefreshCell writes to is null until then.
 */
using UnityEngine;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;


public class GuildGetInfoCell : TableViewCell
{
    public UIComponents uicomponents;
    public UIText playerNameText;
    public UIText roleText;
    public UIText ladderScoreText;
    public UIText levelNumText;
    public GameObject playerHead;
    public UIComponents playerHeadUIComponents;
    public UnityEngine.UI.Text scoreText;
    public Image headImage;
    public Image headFrame;
    public Image _flagImage;
    

    public ActorGuildRecord _vo;

    public void InitComponent()
    {
        uicomponents = GetComponent<UIComponents>();
        playerNameText = uicomponents.texts[0] as UIText;
        roleText = uicomponents.texts[1] as UIText;
        ladderScoreText = uicomponents.texts[2] as UIText;
        levelNumText = uicomponents.texts[3] as UIText;
        playerHead = uicomponents.objs[0];
        _flagImage = uicomponents.images[0];

        playerHeadUIComponents = playerHead.GetComponent<UIComponents>();
        headImage = playerHeadUIComponents.images[0];
        headFrame = playerHeadUIComponents.images[2];
        scoreText = playerHeadUIComponents.texts[0];
        // The ladder label is set once here rather than on each refresh, because it does not
        // depend on the member.
        ladderScoreText.text = APIGame.LOC_TEXT("LADDER_TEXT_12");
    }

    public void RefreshCell(ActorGuildRecord vo)
    {
        _vo = vo;
        playerNameText.text = vo.member.actor.name;
        roleText.text = APIGame.viewModelManager.guildViewModel.GetMemberRoleName(vo.member.roleId);
        // The level goes into the text inside the head widget. The ladder score goes into
        // levelNumText, truncated by the int cast, so 1234.8 shows as 1234.
        scoreText.text = vo.member.actor.level.ToString();
        levelNumText.text = ((int)vo.member.actor.pvpLadderScores).ToString();
        UIUtils.SetSprite(headImage, vo.member.actor.face.resource.icon);
        UIUtils.SetSprite(headFrame, vo.member.actor.title.resource.icon);
        UIUtils.SetSprite(_flagImage, vo.member.actor.country.icon);
    }

    /// <summary>
    /// Backed by the LayoutElement's minHeight. The list reads it from the template cell to size
    /// every row.
    /// </summary>
    public float height
    {
        get
        {
            return GetComponent<LayoutElement>().minHeight;
        }
        set
        {
            GetComponent<LayoutElement>().minHeight = value;
        }
    }
}
