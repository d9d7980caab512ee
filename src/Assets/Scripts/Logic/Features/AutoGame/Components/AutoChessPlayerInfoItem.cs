/*
 * Shows one player's row in the auto chess battle list: hp bar and text, name, portrait, ready
 * lamps, and arrows linking the local player to its enemy. Init binds the UI parts by index and a
 * tips handler. The owner then assigns battlePlayerVo through SetBattlePlayerVo and calls
 * RefreshPlayerInfoUI, calling RefreshHandOff and RefreshAttackTag as state changes. Reset clears
 * the vo and markers for reuse. A null vo locks the row, and the _block flag, shared by the lock
 * and refresh paths, suppresses the tips callback while the row is locked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class AutoChessPlayerInfoItem : MonoBehaviour
{

    private UIText _hpText;
    private UIText _nameText;
    private UIText _levelText;
    private Image _borderImg;
    private Image _headerImg;

    private Image _readyTagImg;
    private Image _readyTag1Img;
    private Image _levelImg;
    private Image _attackBlueImg;
    private Image _attackRedImg;
    private Image _attackTagImg;
    private Slider _slider;
    /// <summary>
    /// Stem height in UI units for an arrow whose target is one row away.
    /// </summary>
    private float _minHeight = 16.0f;

    public BattlePlayerVO battlePlayerVo;
    private GameObject _lockObj;
    private GameObject _rootObj;
    private List<Image> _imgs;
    private List<Text> _texts;
    /// <summary>
    /// True while the lock placeholder is shown. LockPlayerInfoUI sets it and RefreshPlayerInfoUI
    /// clears it.
    /// </summary>
    private bool _block;

    public void Init(Action<GameObject> callback)
    {
        UIComponents uic = this.gameObject.GetComponent<UIComponents>();
        _slider = uic.sliders[0];
        _hpText = uic.texts[0] as UIText;
        _levelText = uic.texts[1] as UIText;
        _nameText = uic.texts[2] as UIText;
        _borderImg = uic.images[0];
        _headerImg = uic.images[1];
        // Image 2 gets no field of its own, but it is still grayed with the rest through _imgs.
        _readyTagImg = uic.images[3];
        _readyTagImg.gameObject.SetActive(false);
        _readyTag1Img = uic.images[4];
        _readyTag1Img.gameObject.SetActive(false);
        _levelImg = uic.images[5];
        _attackBlueImg = uic.images[6];
        _attackRedImg = uic.images[7];
        _attackTagImg = uic.images[8];
        // Copies of every bound image and text, which Gray and UnGray walk as one set.
        _imgs= uic.images.ToList();
        _texts = uic.texts.ToList();

        _lockObj = uic.objs[0];
        _rootObj = uic.objs[1];

        UIEventTrigger.Get(this.gameObject).onTips = delegate(GameObject go)
        {
            if (_block) return;
            if (callback != null)
            {
                callback(go);
            }
        };
    }

    /// <summary>
    /// Reset neither locks nor unlocks the row; the next RefreshPlayerInfoUI decides that from
    /// whether a vo has been set.
    /// </summary>
    public void Reset()
    {
        battlePlayerVo = null;
        _readyTagImg.gameObject.SetActive(false);
        _readyTag1Img.gameObject.SetActive(false);
        _attackTagImg.gameObject.SetActive(false);
        _attackBlueImg.gameObject.SetActive(false);
        _attackRedImg.gameObject.SetActive(false);
        UnGray();
    }

    public void SetBattlePlayerVo(BattlePlayerVO vo)
    {
        battlePlayerVo = vo;
    }

    public void RefreshPlayerInfoUI()
    {
        // With no player, the lamp is hidden and the row switches to the lock placeholder. The
        // method stops there and leaves the previous hp and name in the hidden root.
        if (battlePlayerVo == null)
        {
            _readyTag1Img.gameObject.SetActive(false);
            LockPlayerInfoUI();
            return;
        }
        var vo = battlePlayerVo;
        _slider.maxValue = vo.maxHp;
        _slider.value = vo.hp;
        _hpText.text = vo.hp + "/" + vo.maxHp;
        _nameText.text = vo.actorInfo.name;
        UIUtils.SetSprite(_borderImg, vo.actorInfo.borderImage);
        UIUtils.SetSprite(_headerImg, vo.actorInfo.headerImage);
        UIUtils.SetSprite(_levelImg, null);

        // The local player is found by comparing against GameData.actorId as a string. That row
        // gets a distinct bar sprite and name style.
        if (vo.actorInfo.id == GameData.actorId.ToString())
        {
            // 自己
            UIUtils.SetSprite(_slider.fillRect.GetComponent<Image>() , "progress_1_3");
            _nameText.SetStyle(UITextStyleType.UITextStyleType157);
        }
        else
        {
            UIUtils.SetSprite(_slider.fillRect.GetComponent<Image>() , "progress_1_1");
            _nameText.SetStyle(UITextStyleType.UITextStyleType58);
        }

        _block = false;
        _lockObj.SetActive(_block);
        _rootObj.SetActive(!_block);

        // Only an hp of exactly zero grays the whole row; any other value restores its colours.
        if (vo.hp == 0)
        {
            Gray();
        }
        else
        {
            UnGray();
        }
        RefreshHandOff();
    }


    /// <summary>
    /// Lamp 1 is always shown once a vo exists. Its sprite switches to the second lamp, and the
    /// other ready tag appears, only when the player is hands off and show is true. Passing false
    /// forces the off state.
    /// </summary>
    public void RefreshHandOff(bool show = true)
    {
        if (battlePlayerVo == null) return;
        if (battlePlayerVo.handsOff && show)
        {
            UIUtils.SetSprite(_readyTag1Img, "auto_lamp_02");
            _readyTagImg.gameObject.SetActive(true);
        }
        else
        {
            UIUtils.SetSprite(_readyTag1Img, "auto_lamp_01");
            _readyTagImg.gameObject.SetActive(false);
        }
        _readyTag1Img.gameObject.SetActive(true);
    }

    public void SetAttackTagActive(bool active)
    {
        _attackTagImg.gameObject.SetActive(active);
        _attackBlueImg.gameObject.SetActive(active);
        _attackRedImg.gameObject.SetActive(active);
    }

    /// <summary>
    /// Reads battlePlayerVo without a null check; RefreshAttackTag returns early on null before
    /// calling it.
    /// </summary>
    bool IsSelf()
    {
        return battlePlayerVo.actorInfo.id ==
               APIGame.viewModelManager.autoChessViewModel.autoChessStatusVo.actorInfo.id;
    }

    /// <summary>
    /// offsetIndex is the signed row distance between the two arrow ends. A negative value keeps an
    /// arrow upright, and a positive value rotates it 180 degrees about x to flip it. The blue
    /// arrow appears on the local player's row and the red arrow on the enemy's row. The shared tag
    /// stays on if either arrow is shown.
    /// </summary>
    public void RefreshAttackTag(string enemyId, int offsetIndex, float itemHeight)
    {
        if (battlePlayerVo == null) return;
        _attackTagImg.gameObject.SetActive(false);
        if (IsSelf())
        {
            if (offsetIndex < 0)
            {
                _attackBlueImg.transform.rotation = Quaternion.Euler(0,0,0);
            }
            else
            {
                _attackBlueImg.transform.rotation = Quaternion.Euler(180,0,0);
            }
            // Stem height is (|offsetIndex| - 1) * itemHeight / 2 + 16. With offsetIndex -3 and
            // itemHeight 100, that gives 2 * 100 / 2 + 16 = 116. An offset of ±1 gives the minimum
            // of 16.
            _attackBlueImg.transform.GetChild(0).GetComponent<RectTransform>().SetHeight((Mathf.Abs(offsetIndex)-1) * itemHeight / 2  + _minHeight);
            _attackBlueImg.gameObject.SetActive(true);
            _attackTagImg.gameObject.SetActive(true);
        }
        else
        {
            _attackBlueImg.gameObject.SetActive(false);
        }

        if (enemyId == battlePlayerVo.actorInfo.id)
        {
            if (offsetIndex < 0)
            {
                _attackRedImg.transform.rotation = Quaternion.Euler(0,0,0);
            }
            else
            {
                _attackRedImg.transform.rotation = Quaternion.Euler(180,0,0);
            }
            _attackRedImg.transform.GetChild(0).GetComponent<RectTransform>().SetHeight((Mathf.Abs(offsetIndex)-1) * itemHeight / 2 + _minHeight);
            _attackRedImg.gameObject.SetActive(true);
            _attackTagImg.gameObject.SetActive(true);
        }
        else
        {
            _attackRedImg.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The lock placeholder and the real content are toggled as opposites, so only one of them is
    /// ever visible.
    /// </summary>
    void LockPlayerInfoUI()
    {
        _block = true;
        _lockObj.SetActive(_block);
        _rootObj.SetActive(!_block);
    }

    /// <summary>
    /// Every bound image and text is grayed, including ones that are currently hidden.
    /// </summary>
    void Gray()
    {
        _imgs.ForEach(x =>
        {
            UIUtils.GreyImage(x);
        });
        _texts.ForEach(x =>
        {
           UIUtils.GreyImage(x);
        });
    }

    void UnGray()
    {
        _imgs.ForEach(x =>
        {
            UIUtils.UnGreyImage(x);
        });
        _texts.ForEach(x =>
        {
            UIUtils.UnGreyImage(x);
        });       
    }
}
