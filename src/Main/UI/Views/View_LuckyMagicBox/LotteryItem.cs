/*
 * Shows one reward slot on the lottery board. UpdatePrafab fills the icon, frame and amount from a
 * reward record, marks and greys the slot once it has been drawn, and shows the prize effect. The
 * board view then switches the highlight and get effects on and off, and reads Sn and IsDraw while
 * it animates a draw.
 */
using UnityEngine;
using UnityEngine.UI;

public class LotteryItem : CustormComponent
{
    private UIText _numText;
    private Image _frame;
    private Image _head;
    private Image _gou;
    private GameObject _effect;
    private GameObject _ultEffect;
    private GameObject _getEffect;

    private ActorLotteryRewardVO _rewardVo;

    protected override void InitComponent()
    {
        _numText = uiComponents.texts[0] as UIText;
        _head = uiComponents.images[0];
        _frame = uiComponents.images[1];
        _gou = uiComponents.images[2];
        _effect = uiComponents.objs[0];
        _ultEffect = uiComponents.objs[1];
        _getEffect = uiComponents.objs[2];
    }

    public virtual void UpdatePrafab(ActorLotteryRewardVO rewardVo, bool isUlt)
    {
        _rewardVo = rewardVo;
        // Only the first entry of rewards is shown. A hero reward of amount 3 reads "+3"; any
        // other reward of amount 3 reads "x3".
        var acq = rewardVo.rewards[0];
        if (acq.targetType == AcquisitionType.HERO)
        {
            _numText.text = "+" + acq.amount;
        }
        else
        {
            _numText.text = "x" + acq.amount;
        }

        UIUtils.SetSprite(_head, acq.resource.icon);
        UIUtils.SetSprite(_frame, acq.border);
        _gou.gameObject.SetActive(rewardVo.drawTime > 0);

        // Every graphic under the slot is greyed or ungreyed, so a drawn slot looks spent as a
        // whole.
        var m = gameObject.GetComponentsInChildren<MaskableGraphic>();
        if (rewardVo.drawTime > 0)
        {
            for (int i = 0; i < m.Length; i++)
            {
                UIUtils.GreyImage(m[i]);
            }
        }
        else
        {
            for (int i = 0; i < m.Length; i++)
            {
                UIUtils.UnGreyImage(m[i]);
            }
        }

        // The highlight and get effects are cleared here because the board reuses slot objects
        // across refreshes.
        CloseEffect();
        _getEffect.SetActive(false);
        _ultEffect.SetActive(isUlt);
    }

    public void OpenGetEffect()
    {
        _getEffect.SetActive(true);
    }

    public int Sn()
    {
        return _rewardVo.sn;
    }

    public bool IsDraw()
    {
        return _rewardVo.drawTime > 0;
    }

    public void OpenEffect()
    {
        _effect.SetActive(true);
    }

    public void CloseEffect()
    {
        _effect.SetActive(false);
    }
}
