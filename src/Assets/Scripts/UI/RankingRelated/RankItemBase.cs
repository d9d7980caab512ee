/*
 * Base row for ranking lists. Init resolves four texts and two images by index from UIComponents
 * and routes clicks to the overridable OnClickCell. RefreshCell copies a preformatted
 * RankDataStruct into those widgets. Init must run before RefreshCell.
 */
using UnityEngine.UI;
using UnityEngine;
using Image = UnityEngine.UI.Image;


public class RankItemBase : TableViewCell
{
    public UIText _rankNumText;
    public UIText _playerLevelText;
    public UIText _playerNameText;
    public UIText _scoreText;
    public Image _headFrameImg;
    public Image _headImg;

    public virtual void Init()
    {
        UIComponents uicomponent = this.gameObject.GetComponent<UIComponents>();
        _rankNumText = uicomponent.texts[0] as UIText;
        _playerLevelText = uicomponent.texts[1] as UIText;
        _playerNameText = uicomponent.texts[2] as UIText;
        _scoreText = uicomponent.texts[3] as UIText;
        _headFrameImg = uicomponent.images[0];
        _headImg = uicomponent.images[1];

        UIEventTriggerInScrollRect.Get(this.gameObject).onClick = OnClickCell;
    }

    public virtual void RefreshCell(RankDataStruct data)
    {
        _rankNumText.text = data.rankNum;
        _playerLevelText.text = data.playerLevel;
        _playerNameText.text = data.playerName;
        _scoreText.text = data.score;
        // A null image name skips the update, so a recycled cell keeps the sprite from its
        // previous row.
        if (data.headImg != null)
        {
            UIUtils.SetSprite(_headImg, data.headImg);
        }

        if (data.headFrameImg != null)
        {
            UIUtils.SetSprite(_headFrameImg, data.headFrameImg);
        }
    }

    protected virtual void OnClickCell(GameObject go)
    {
    }

    /// <summary>
    /// All fields are display-ready strings. Subclasses do the formatting and localization before
    /// passing the struct in.
    /// </summary>
    public struct RankDataStruct
    {
        public string rankNum;
        public string playerLevel;
        public string playerName;
        public string score;
        public string headFrameImg;
        public string headImg;
    }
}
