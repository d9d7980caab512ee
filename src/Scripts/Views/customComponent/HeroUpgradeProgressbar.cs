/*
 * Draws an upgrade progress bar from an UpgradeVO in one of three states. Below maxAmount it uses
 * the _3 sprites, and at or above it the _2 sprites. With upgradeEnable false, the bar is full at
 * 100, the arrow is hidden and the text reads "amount/Max". UpdatePrafab applies this only to
 * collected items and otherwise leaves the bar as it was. UpdateAmount applies it unconditionally,
 * and AmoundChanged reapplies it on every step of a tween. InitComponent must have cached the
 * fields first.
 */
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;

public class HeroUpgradeProgressbar : CustormComponent
{

    private Image _levelUpArrow;
    private Image _fill;
    private UIText _amountText;
    private Slider _progressBar;

    /// <summary>
    /// Expects images[0] as the arrow, images[1] as the fill, texts[0] as a UIText and sliders[0].
    /// </summary>
    protected override  void InitComponent(){
        _levelUpArrow = uiComponents.images[0];
        _fill = uiComponents.images[1];
        _amountText = uiComponents.texts[0] as UIText;
        _progressBar = uiComponents.sliders[0];
    }

    public void UpdatePrafab(UpgradeVO vo){
        if(vo.collected){
            if(vo.upgradeEnable){
                _amountText.text = vo.amount + "/" + vo.maxAmount;
                _levelUpArrow.gameObject.SetActive(true);
                if(vo.amount < vo.maxAmount){
                    UIUtils.SetSprite(_levelUpArrow,"icon_up_3");
                    UIUtils.SetSprite(_fill,"progress_1_3");
                }else{
                    UIUtils.SetSprite(_levelUpArrow,"icon_up_2");
                    UIUtils.SetSprite(_fill,"progress_1_2");
                }
                _progressBar.maxValue = vo.maxAmount;
                _progressBar.value = vo.amount;
            }else{
                _amountText.text = vo.amount + "/" + "Max";
                _levelUpArrow.gameObject.SetActive(false);
                UIUtils.SetSprite(_fill,"progress_1_1");
                // Assignment runs right to left, so maxValue becomes 100 before value is set. The
                // value is therefore not clamped to an older, smaller maximum.
                _progressBar.value = _progressBar.maxValue = 100;
            }
        }
    }
    
    public void UpdateAmount(UpgradeVO vo){
        if(vo.upgradeEnable){
            _amountText.text = vo.amount + "/" + vo.maxAmount;
            _levelUpArrow.gameObject.SetActive(true);
            if(vo.amount < vo.maxAmount){
                UIUtils.SetSprite(_levelUpArrow,"icon_up_3");
                UIUtils.SetSprite(_fill,"progress_1_3");
            }else{
                UIUtils.SetSprite(_levelUpArrow,"icon_up_2");
                UIUtils.SetSprite(_fill,"progress_1_2");
            }
            _progressBar.maxValue = vo.maxAmount;
            _progressBar.value = vo.amount;
        }else{
                _amountText.text = vo.amount + "/" + "Max";
                _levelUpArrow.gameObject.SetActive(false);
                UIUtils.SetSprite(_fill,"progress_1_1");
                _progressBar.value = _progressBar.maxValue = 100;
            }
    }

    /// <summary>
    /// Tweens vo.amount from its current value to amount plus addAmount over time seconds, and it
    /// writes into the VO itself. Example: amount 5 and addAmount 10 count up to 15, and the
    /// sprites switch to _2 once the count reaches maxAmount.
    /// </summary>
    public void AmoundChanged(UpgradeVO vo,int addAmount,float time = 1f){
        DOTween.To(()=>vo.amount,x=>{
            vo.amount = x;
            if(vo.upgradeEnable){
            _amountText.text = vo.amount + "/" + vo.maxAmount;
            _levelUpArrow.gameObject.SetActive(true);
            if(vo.amount < vo.maxAmount){
                UIUtils.SetSprite(_levelUpArrow,"icon_up_3");
                UIUtils.SetSprite(_fill,"progress_1_3");
            }else{
                UIUtils.SetSprite(_levelUpArrow,"icon_up_2");
                UIUtils.SetSprite(_fill,"progress_1_2");
            }
            _progressBar.maxValue = vo.maxAmount;
            _progressBar.value = vo.amount;
            }else{
                _amountText.text = vo.amount + "/" + "Max";
                _levelUpArrow.gameObject.SetActive(false);
                UIUtils.SetSprite(_fill,"progress_1_1");
                _progressBar.value = _progressBar.maxValue = 100;
            }
        },vo.amount+addAmount,time);
    }
}
