/*
 * A material card cell. Init caches its widgets and sends clicks to a callback; Refresh shows a
 * card, sets whether the add mark is visible and activates the cell.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoChessMaterialCardItem : MonoBehaviour {
    private UIText _numText;

    private Image _headImg;

    private Image _frameImg;

    private Image _leaveImg;

    private Image _addImg;

    private MahjongCard _vo;

    public AutoChessMaterialCardItem() {
    }

    public AutoChessMaterialCardItem Init(System.Action<MahjongCard> callback) {
        var uiComponents = gameObject.GetComponent<UIComponents>();
        _numText = uiComponents.texts[0] as UIText;
        _headImg = uiComponents.images[0];
        _frameImg = uiComponents.images[1];
        _leaveImg = uiComponents.images[2];
        _addImg = uiComponents.images[3];
        // The handler reads _vo at click time, so it reports the card from the latest Refresh, or
        // null if Refresh has not run.
        UIEventTriggerInScrollRect.Get(gameObject).onClick = delegate {
            if (callback != null)
                callback(_vo);
        };
        return this;
    }

    public void Refresh(MahjongCard vo, bool bShowAdd) {
        _vo = vo;
        _numText.text = vo.pokeNumber;
        UIUtils.SetSprite(_headImg, vo.resource.icon);
        UIUtils.SetSprite(_frameImg, vo.frameImg1);
        UIUtils.SetSprite(_leaveImg, vo.levelImg);
        _addImg.gameObject.SetActive(bShowAdd);
        gameObject.SetActive(true);
    }
}
