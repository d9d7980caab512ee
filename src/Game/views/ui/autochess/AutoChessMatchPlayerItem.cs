/*
 * Shows one player slot on the auto-chess matching panel. Init caches the widgets from
 * UIComponents and the frame's starting sprite. Refresh either fills the slot from an actor value
 * object or, given null, shows a dimmed empty slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoChessMatchPlayerItem : MonoBehaviour {
    private UIText _nameText;

    private Image _headNoneImg;

    private Image _headFrameImg;

    private Image _levelImg;

    private Image _headImg;

    private Sprite _oriFrameImg;

    public AutoChessMatchPlayerItem() {
    }

    /// <summary>
    /// Must run before Refresh. The frame's prefab sprite is kept so that an empty slot can put it
    /// back after a player's border has replaced it.
    /// </summary>
    public AutoChessMatchPlayerItem Init() {
        var uiComponents = GetComponent<UIComponents>();
        _nameText = uiComponents.texts[0] as UIText;
        _headNoneImg = uiComponents.images[0];
        _headFrameImg = uiComponents.images[1];
        _oriFrameImg = _headFrameImg.sprite;
        _levelImg = uiComponents.images[2];
        _headImg = uiComponents.images[3];
        return this;
    }

    public void Refresh(RaceActorVOString vo) {
        if(vo == null)
        {
            _headFrameImg.color = new Color(1, 1, 1, 0.5f);
            _headFrameImg.sprite = _oriFrameImg;
            _nameText.gameObject.SetActive(false);
            _headImg.gameObject.SetActive(false);
            _levelImg.gameObject.SetActive(false);
        }
        else
        {
            _headImg.SetSprite(vo.headerImage);
            _headImg.gameObject.SetActive(true);
            _headFrameImg.color = new Color(1, 1, 1, 1);
            _headFrameImg.SetSprite(vo.borderImage);
            // The local player's name gets the yellow style; the ids are compared as strings.
            var isSelf = vo.id == GameData.actorId.ToString();
            _nameText.SetStyle(isSelf ? UITextStyleType.YellowNumber : UITextStyleType.NumberWhiteOutline);
            _nameText.text = vo.name;
            _nameText.gameObject.SetActive(true);
            _levelImg.gameObject.SetActive(true);
        }
        gameObject.SetActive(true);
    }
}
