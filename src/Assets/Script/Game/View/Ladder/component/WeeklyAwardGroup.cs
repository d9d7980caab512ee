/*
 * Shows a weekly ladder chest in one of three states: reward ready, period over with no reward, or
 * counting down to the end of the period. UpdatePrafab stores the data and refreshes each box and
 * the chest animation. The countdown ticks once per second until it reaches zero, then fires
 * countDownCallback, and RemoveCountDown stops the tick.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeeklyAwardGroup: LadderAwardGroup {

    public override void UpdatePrafab(LadderAwardVO ladderAwardVo)
    {
        this._ladderAwardVo = ladderAwardVo;
        UpdateOpenEnableBox();
        UpdateOpenDisableBox();
        UpdateCountDownBox();
        UpdateChestAnimation();   
    }
     protected  void UpdateOpenEnableBox()
    {
        if (_ladderAwardVo.awardVo != null)
        {
            
            this._openEnableBox.SetActive(true);
            UIText enableText = this._openEnableBox.transform.GetChild(0).gameObject.GetComponent<UIText>();
            enableText.text = APIGame.LOC_TEXT("LADDER_TEXT_37");
        }
        else
        {
            this._openEnableBox.SetActive(false);
        }

    }
     protected  void UpdateOpenDisableBox()
    {
        // Time left is endTime minus server time in milliseconds. With no reward and no time left,
        // the box shows combat progress, such as 3/5 for 3 fights against a configured daily
        // requirement of 5.
        if (_ladderAwardVo.awardVo == null && _ladderAwardVo.endTime - TimeUtil.ServerMilliseconds <= 0)
        {
            this._openDisableBox.SetActive(true);
            UIText lockedText = this._openDisableBox.transform.GetChild(0).gameObject.GetComponent<UIText>();
            lockedText.text = APIGame.LOC_TEXT("LADDER_TEXT_04");
            this._combatMaxAmount = (int)DataHelper.GetConfigValue("LADDER_DAILY_KILLING_REQUIRED");
            UIText progressText = this._openDisableBox.transform.GetChild(1).gameObject.GetComponent<UIText>();
            progressText.text = string.Format("{0}/{1}", _ladderAwardVo.combatAmount, _combatMaxAmount);
        }
        else
        {
            this._openDisableBox.SetActive(false);
        }
    }
    protected  void UpdateCountDownBox()
    {
        this._countDownNum = _ladderAwardVo.endTime - TimeUtil.ServerMilliseconds;
        if (_ladderAwardVo.awardVo == null && _countDownNum > 0)
        {
            this._countDownBox.SetActive(true);
            UIText descText = this._countDownBox.transform.GetChild(0).gameObject.GetComponent<UIText>();
            descText.text = APIGame.LOC_TEXT("LADDER_TEXT_44");
            UpdateCountDownText();
            // Registers the per-second refresh; RemoveCountDown is the matching stop.
            TickUtil.TickPerSecond(UpdateWeeklyCountdown);
        }
        else
        {
            this._countDownBox.SetActive(false);
        }
    }

    void UpdateWeeklyCountdown()
    {
        _countDownNum = _ladderAwardVo.endTime - TimeUtil.ServerMilliseconds;
        // Clamps the value to 0 so the final text shows a zero countdown, and stops the tick
        // before calling countDownCallback. The countdown box stays visible until the next
        // UpdatePrafab.
        if (_countDownNum <= 0)
        {
            _countDownNum = 0;
           
            TickUtil.StopPerSecondTick(UpdateWeeklyCountdown);
            if (countDownCallback != null)
            {
                countDownCallback();
            }
        }
        UpdateCountDownText();
    }

    void UpdateCountDownText()
    {
        _countDownText.text = TimeUtil.FormatCountdown(_countDownNum);  
    }

    protected  void UpdateChestAnimation()
    {
        // The light and the unlocked pose are applied inside the callback given to
        // UpdateAnimation, and they read _ladderAwardVo at the moment that callback runs.
        this._chestAnimation.UpdateAnimation(this._ladderAwardVo.chestAnimationName, () => { 
        
        if (_ladderAwardVo.awardVo != null)
            {
                this._boxLight.SetActive(true);
                this._chestAnimation.PlayAnimation(ChestState.unlocked);         
            }
            else
            {
                this._boxLight.SetActive(false);
            }
            
        });       
    }
    public override void RemoveCountDown()
    {
        TickUtil.StopPerSecondTick(UpdateWeeklyCountdown);
    }
    protected override void UpdateKillLabel()
    {
        this._killLabel.text = APIGame.LOC_TEXT("LADDER_TEXT_04");
    }
}
