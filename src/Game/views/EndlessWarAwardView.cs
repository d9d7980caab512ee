/*
 * Shows the endless war daily chapter award dialog. RefreshData takes an
 * EndlessWarChapterDailyAwardVO and pushes its general award, chest animation and special card
 * into the child components built in Init. Init must run first, because it attaches and
 * initializes those components on the panel's object slots and fetches the shared endless war
 * model. The info button opens the rule view for the current chapter through that model, and the
 * close button closes the dialog. Both handlers are set in AddListener and cleared in
 * RemoveListener.
 */
using UnityEngine;
using UnityEngine.UI;

namespace game.views
{
    public class EndlessWarAwardView : MiddleDialog
    {
        public const string UI_RES_NAME = "EndlessWarAwardPanel";

        private EndlessWarModel _viewModel;

        private customComponent.GeneralAwardBox _generalAwardBox;
        private customComponent.SpecialAwardBox _specialAwardBox;

        /// <summary>
        /// Set by RefreshData. Every update method and the info button read it, so none of them may
        /// run before the first refresh.
        /// </summary>
        private EndlessWarChapterDailyAwardVO _vo;

        private GameObject _cameraItem;

        private ChestAnimation _chestAnimation;

        /// <summary>
        /// Name of the animation last given to the chest, kept so that an unchanged name does not
        /// reload it.
        /// </summary>
        private string _chestAnimationName;

        private Button _InfoBtn;

        private Button _closeBtn;

        public override void Init()
        {
            base.Init();
            _viewModel = APIGame.viewModelManager.endlessWarModel;
            InitCompnent();
        }

        private void InitCompnent()
        {
            _InfoBtn = uiComponents.buttons[0];
            _closeBtn = uiComponents.buttons[1];
            _generalAwardBox = uiComponents.objs[0].AddComponent<customComponent.GeneralAwardBox>();
            _generalAwardBox.Initialize();
            _specialAwardBox = uiComponents.objs[1].AddComponent<customComponent.SpecialAwardBox>();
            _specialAwardBox.Initialize();
            _cameraItem = uiComponents.objs[2];
            _chestAnimation = _cameraItem.AddComponent<ChestAnimation>();
            _chestAnimation.Initialize();
        }


        private void OpenEndlessWarRuleView(GameObject go)
        {
            _viewModel.OpenRuleView(_vo.chapterId);
        }


        public override void RefreshData(object data)
        {
            base.RefreshData(data);
            // Data of any other type becomes null here, and the update calls below then fail on
            // it.
            _vo = data as EndlessWarChapterDailyAwardVO;
            UpdateChestView();
            UpdateChestBoxPrafab();
            UpdateExclusivelyCardView();
        }

        public void UpdateChestView()
        {
            _generalAwardBox.UpdatePrafab(_vo.awardVo);
        }

        public void UpdateExclusivelyCardView()
        {
            // With no special card, the box keeps what the previous refresh drew.
            if (_vo.specialCardVo != null)
            {
                _specialAwardBox.UpdatePrafab(_vo.specialCardVo);
            }
        }

        public void UpdateChestBoxPrafab()
        { 
            // Example: refreshing twice with the same name reloads only on the first call. A
            // different name, or an empty remembered name, triggers a reload.
            if (string.IsNullOrEmpty(_chestAnimationName) || _vo.animationName != _chestAnimationName)
            {
                _chestAnimation.UpdateAnimation(_vo.animationName);
            }
            _chestAnimationName = _vo.animationName;
        }

        public override void AddListener()
        {
            base.AddListener();
            UIEventTrigger.Get(_InfoBtn).onClick = OpenEndlessWarRuleView;
            UIEventTrigger.Get(_closeBtn).onClick = Close;
        }

        public override void RemoveListener()
        {
            base.RemoveListener();
            UIEventTrigger.Get(_InfoBtn).onClick = null;
            UIEventTrigger.Get(_closeBtn).onClick = null;
        }
    }
}
