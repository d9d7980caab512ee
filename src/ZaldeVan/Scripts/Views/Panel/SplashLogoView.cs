/*
 * Plays the startup logo sequence once and then removes itself. Awake binds the images and texts,
 * makes every logo transparent and builds one DOTween sequence whose steps depend on the channel.
 * The braleza logo plays only on that channel, the norrorix logo always plays, and the zalsatra
 * logo plays only off that channel. A bottom caption group plays only when showWords is on and the
 * language is zh-CN. The last callback sets splashOver and destroys the object, and OnDestroy then
 * unloads the three logo sprites.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SplashLogoView : MonoBehaviour
{
    public Image _logo_braleza;
    public Image _logo_norrorix;
    public Image _logo_zalsatra;
    public Text _descText;
    public Text _descBralezaText;
    
    /// <summary>
    /// Counts taps on the log button, and only taps made after preloading has finished are counted.
    /// </summary>
    int clickNum;
	void Awake()
    {
        var uiComponent = GetComponent<UIComponents>();
        _logo_braleza = uiComponent.images[0];
        _logo_norrorix = uiComponent.images[1];
        _logo_zalsatra = uiComponent.images[2];
        _descText = uiComponent.texts[0];
        _descBralezaText = uiComponent.texts[1];
        // Exactly one of the two description texts is shown, chosen by the same channel flag that
        // selects the logos.
        _descText.gameObject.SetActive(!GameConfig.Channel.isBraleza);
        _descBralezaText.gameObject.SetActive(GameConfig.Channel.isBraleza);

        if (APIGame.viewManager.isIpad)
        {
            UIUtils.SetIpadSpriteScale(_logo_norrorix);
            UIUtils.SetIpadSpriteScale(_logo_zalsatra);
        }

        if (APIGame.viewManager.isIphoneX)
        {
            UIUtils.SetIphoneXSpriteScale(_logo_norrorix);
            UIUtils.SetIphoneXSpriteScale(_logo_zalsatra);
        }

        // images[3] serves only as a tap target and takes no part in the fade sequence.
        UIEventTrigger.Get(uiComponent.images[3]).onClick = ClickLogBt;

        var bottomSV = uiComponent.objs[0].GetComponent<CanvasGroup>();

        bottomSV.alpha = 0;
        // Starting fully transparent lets each DOFade(1, ...) below fade in from nothing.
        _logo_braleza.color = new Color(1, 1, 1, 0);
        _logo_norrorix.color = new Color(1, 1, 1, 0);
        _logo_zalsatra.color = new Color(1, 1, 1, 0);

        Sequence s = DOTween.Sequence();

        // On the braleza channel this adds 0.5s in, 1s hold and 0.5s out, then norrorix adds the
        // same, so about 4s pass before the caption check.
        if (GameConfig.Channel.isBraleza)
        {
            s.Append(_logo_braleza.DOFade(1, 0.5f));
            s.AppendInterval(1);
            s.Append(_logo_braleza.DOFade(0, 0.5f));
        }

        s.Append(_logo_norrorix.DOFade(1, 0.5f));
        s.AppendInterval(1);
        s.Append(_logo_norrorix.DOFade(0, 0.5f));

        if (!GameConfig.Channel.isBraleza)
        {
            s.Append(_logo_zalsatra.DOFade(1, 0.3f));
            s.AppendInterval(1);
            s.Append(_logo_zalsatra.DOFade(0, 0.3f));
        }

        if (GameConfig.Channel.showWords && APIGame.languageManager.language == "zh-CN")
        {
            s.Append(bottomSV.DOFade(1, 0.5f));
            s.AppendInterval(1);
            s.Append(bottomSV.DOFade(0, 0.3f));
        }

        // Appended after every step, so splashOver becomes true only once the whole sequence has
        // played.
        s.AppendCallback(() =>
        {
            APIGame.Instance().splashOver = true;
            Destroy(gameObject);
        });
    }
    private void OnDestroy()
    {
        Resources.UnloadAsset(_logo_braleza.sprite);
        Resources.UnloadAsset(_logo_norrorix.sprite);
        Resources.UnloadAsset(_logo_zalsatra.sprite);
    }
    #region ButtonEvent
    private void ClickLogBt(GameObject _go)
    {
        if (!APIGame.Instance().preloadAssetsFinished)
            return;
        clickNum ++;
        // The test is for equality, so logging is turned on at the fifth counted tap and later
        // taps do nothing more.
        if(clickNum == 5)
        {
            APIGame.TurnOnRecordLog(true);
        }
    }
    #endregion
}
