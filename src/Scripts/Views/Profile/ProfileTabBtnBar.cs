/*
 * A tab bar for the profile screen. Each button object in the component list gets a click handler
 * that highlights it, removes the highlight from the previous one and reports the new index
 * through ItemClick. The selected index starts at -1, which means nothing is selected. ChangeIndex
 * selects a tab and notifies listeners, while SelectBtn changes only the highlight.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class ProfileTabBtnBar : CustormComponent
{
        private GameObject[] _btns;

        /// <summary>
        /// Receives the index of a newly selected tab. It is not raised when the tab that is
        /// already selected is tapped again.
        /// </summary>
        public Action<int> ItemClick;

        /// <summary>
        /// Stays -1 until the first selection. After that, it holds the index of the selected
        /// button in _btns.
        /// </summary>
        private int _index = -1;

        UIText _personalDetails;
        UIText _commonText;
        UIText _settingText;
        UIText _systemSettingText;
        protected override void InitComponent()
        {
                _btns = uiComponents.objs;
                _personalDetails = (UIText)uiComponents.texts[0];
                _commonText = (UIText)uiComponents.texts[1];
                _settingText = (UIText)uiComponents.texts[2];
                _systemSettingText = (UIText)uiComponents.texts[3];

                _personalDetails.text = APIGame.LOC_TEXT("PROFILE_INFO_01");
                _commonText.text = APIGame.LOC_TEXT("PROFILE_INFO_02");
                _settingText.text = APIGame.LOC_TEXT("PROFILE_INFO_03");
                _systemSettingText.text = APIGame.LOC_TEXT("PROFILE_INFO_04");

                foreach (GameObject g in _btns)
                {                        
                        UIEventTrigger.Get(g).onClick = OnButtonClick;       
                }

                // On the Steam channel, the fourth tab is relabeled as an exit button.
                if (GameConfig.Channel.source == GameConfig.Source.STEAM)
                {
                    _systemSettingText.text = APIGame.LOC_TEXT("BUTTON_EXIT");
                }

        }

        void OnButtonClick(GameObject go)
        {
                BtnClick(go);
        }


        void BtnClick(GameObject go)
        {         
                int index = Array.IndexOf(_btns, go);
                // Repeat taps on the current tab are ignored, so listeners are not called twice
                // for the same selection.
                if (index == _index)
                {
                        return;
                }
                // 将上一个index 回复原状
                if (_index >= 0)
                {                        
                        ChangeSelectedBackgroundEffect(_btns[_index], false);
                }
                // 改变当前index的背景图
                ChangeSelectedBackgroundEffect(_btns[index], true);

                // 更新tab 页面
                if (ItemClick != null)
                {
                        ItemClick(index);
                }
                
                // _index is updated after ItemClick runs, so a listener still sees the previous
                // selection in _index during the call.
                _index = index;
        }


        protected virtual void ChangeSelectedBackgroundEffect(GameObject go, bool active)
        {
                // The highlight is the Image on the button's first child. Toggling that child's
                // object shows or hides it.
                var image = go.transform.GetChild(0).gameObject.GetComponent<Image>();
                image.gameObject.SetActive(active);
        }

        // 是否显示某一个按钮
        public virtual void SetBtnActive(int index, bool active)
        {
                // Indexes outside the button array are ignored.
                if (index >= 0 && index < _btns.Length)
                {
                        _btns[index].SetActive(active);
                }
        }

        public void ChangeIndex(int index)
        {
                if (index >= 0 && index < _btns.Length && index != _index)
                {
                        GameObject go = _btns[index];
                        BtnClick(go);
                }
        }

        // 选中button
        public void SelectBtn(int index)
        {
                // Applies the same range and repeat checks as ChangeIndex but never raises
                // ItemClick.
                if (index >= 0 && index < _btns.Length && index != _index)
                {
                        // 将上一个index 回复原状
                        if (_index >= 0)
                        {
                                ChangeSelectedBackgroundEffect(_btns[_index], false);
                        }
                        // 改变当前index的背景图
                        ChangeSelectedBackgroundEffect(_btns[index], true);
                        _index = index;
                }
        }

        // 选择第一个激活的按钮, 返回index
        public int SelectFirstBtn()
        {
                // Picks the first button whose own active flag is set, regardless of its parents.
                // If no button is active, or the first active one is already selected, the current
                // index is returned unchanged, which may be -1.
                foreach (var item in _btns)
                {
                        if (item.gameObject.activeSelf)
                        {
                                BtnClick(item);
                                break;
                        }
                }
                return _index;
        }


}
