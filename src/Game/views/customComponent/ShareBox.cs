/*
 * Wires two share buttons and their labels from a sibling UIComponents list. Initialize must run
 * before use: it resolves UIComponents once, then InitComponent binds buttons and texts by index,
 * and InitStaticalLabel fills in localized captions, so subclasses that override these steps
 * depend on that order.
 */
using UnityEngine;
using UnityEngine.UI;

namespace game.views.customComponent
{
    public class ShareBox : MonoBehaviour
    {
        protected UIComponents _components;
        private Button _guildShareBtn;
        private Button _worldShareBtn;

        private UIText _guildShareBtnText;
        private UIText _worldSHareBtnText;
        public virtual void Initialize()
        {
            // Looks up UIComponents only when it is unset, so a value assigned by a subclass or by
            // an earlier call is kept.
            if (_components == null)
            {
                _components = GetComponent<UIComponents>();
            }
            InitComponent();
            InitStaticalLabel();
        }

        protected virtual void InitComponent()
        {
            // Index 0 is the guild entry and index 1 the world entry in both the texts and the
            // buttons lists, so the prefab's list order must match.
            _guildShareBtnText = _components.texts[0] as UIText;
            _worldSHareBtnText = _components.texts[1] as UIText;

            _guildShareBtn = _components.buttons[0];
            _worldShareBtn = _components.buttons[1];
            _guildShareBtn.onClick.AddListener(OnGuildShareBtnClick);
            _worldShareBtn.onClick.AddListener(OnWorldShareBtnClick);
        }

        protected virtual void InitStaticalLabel()
        {
            _guildShareBtnText.text = APIGame.LOC_TEXT("BUTTON_013");
            _worldSHareBtnText.text = APIGame.LOC_TEXT("BUTTON_012");
        }

        protected void OnGuildShareBtnClick()
        {

        }

        protected void OnWorldShareBtnClick()
        {

        }
    }
}
