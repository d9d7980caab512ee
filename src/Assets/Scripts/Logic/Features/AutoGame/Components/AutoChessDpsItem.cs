/*
 * Shows one card's row in a damage summary: its number, its sprites, and two sliders that animate
 * its attack and hp values against shared totals. Init must run first to fetch the sliders, texts
 * and images by index from UIComponents. Refresh then fills them in and starts both animations.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class AutoChessDpsItem : MonoBehaviour
{

    public BattleCardVO bcVo;
    private UIText _tagText;
    private UIText _atkNumText;
    private UIText _defNumText;
    private Image _headerImg;
    private Image _frameImg;
    private Image _levelImg;

    private Slider _attackSlider;
    private Slider _defenseSlider;

    public AutoChessDpsItem Init()
    {
        UIComponents uic = this.gameObject.GetComponent<UIComponents>();
        _defenseSlider = uic.sliders[0];
        _attackSlider = uic.sliders[1];
        _tagText = uic.texts[0] as UIText;
        _defNumText = uic.texts[1] as UIText;
        _atkNumText = uic.texts[2] as UIText;
        _headerImg = uic.images[0];
        _frameImg = uic.images[1];
        _levelImg = uic.images[2];

        return this;
    }


    public void Refresh(BattleCardVO vo, int attackValue, int hpValue, int dmgSum, int maxHp)
    {
        bcVo = vo;
        _tagText.text = bcVo.pokeNumber;
        _atkNumText.text = attackValue.ToString();
        _defNumText.text = hpValue.ToString();
        UIUtils.SetSprite(_frameImg, vo.frameImg);
        UIUtils.SetSprite(_headerImg, vo.headImg);
        UIUtils.SetSprite(_levelImg, vo.levelImg);

        // Both values drop to zero before the new maximums are set, so each animation starts from
        // an empty bar. The attack bar is scaled to dmgSum, so 300 out of 1200 fills a quarter,
        // and the defense bar is scaled to maxHp.
        _attackSlider.value = 0;
        _defenseSlider.value = 0;
        _attackSlider.maxValue = dmgSum;
        _defenseSlider.maxValue = maxHp;

        SliderAnimation(_attackSlider, attackValue);
        SliderAnimation(_defenseSlider, hpValue);
        gameObject.SetActive(true);
    }

    void SliderAnimation(Slider slider, int addPoint)
    {
        // A zero value starts no tween, so that bar stays empty.
        if (addPoint != 0)
        {
            float cur = 0;
            var maxPoint = slider.maxValue;
            // The tween runs for 0.8 seconds toward addPoint, starting from the value the getter
            // yields. The setter ignores any value at or above the slider's maximum.
            DOTween.To(() => { return ++cur; }, x =>
            {
                if (x < maxPoint)
                {
                    slider.value = x;
                }
            }, addPoint, 0.8f).OnComplete(delegate
            {
                // A small non-zero share is raised to 1% of the maximum so it stays visible. For
                // example, with a maximum of 1000, a value of 3 becomes 10.
                if (slider.value < slider.maxValue * 0.01)
                {
                    slider.value = slider.maxValue * 0.01f;
                }
            });
        }
    }
}
