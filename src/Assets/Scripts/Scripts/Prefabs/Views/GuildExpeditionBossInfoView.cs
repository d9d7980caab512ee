/*
 * A dialog that shows the current guild expedition boss: its title and name, its info text, its
 * head icon and a scrolling row of skill icons. Init caches the view model and binds widgets by
 * index. RefreshData reads everything fresh from the view model each time. Skill icons are taken
 * from GameObjectPool, using one of two template objects inside the scroll rect.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class GuildExpeditionBossInfoView : BigDialog
{
    public const string UI_RES_NAME = "GuildExpeditionBossInfoPanel";

    private Button _bossInfoCloseBtn;
    private UIButton _closeBtn;
    private UIText _bossInfoNameText;
    private UIText _bossInfoText;
    private Image _headImg;
    private Image _headFrameImg;

    private GameObject _skillIconObj;
    private SkillIcon _skillIcon;
    private List<SkillIcon> _skillIcons;
    private const int SKILL_COUNT_EIGHT = 8;//boss技能为8个
    private ScrollRect _scrollRect;

    private GuildViewModel _viewModel;

    public GuildExpeditionBossInfoView():base()
    {
    }

    public override void Init()
    {
        base.Init();
        _viewModel = APIGame.viewModelManager.guildViewModel;
        _skillIcons = new List<SkillIcon>();
        InitComments();
    }

    private void InitComments()
    {
        // The two buttons both close the dialog. The first is kept as a plain Button, and the
        // second is cast to UIButton.
        _bossInfoCloseBtn = uiComponents.buttons[0];
        _closeBtn = uiComponents.buttons[1] as UIButton;
        _bossInfoNameText = uiComponents.texts[0] as UIText;
        _bossInfoText = uiComponents.texts[1] as UIText;
        _headFrameImg = uiComponents.images[0];
        _headImg = uiComponents.images[1];
        _scrollRect = uiComponents.scrollRects[0];
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        SetUIValue();
    }

    private void SetUIValue()
    {
        // The display name is the boss title, a space, then the boss name. GetBossData is called
        // once for each part.
        _bossInfoNameText.text = _viewModel.GetBossData().bossTitle + " " +  _viewModel.GetBossData().bossName;
        _bossInfoText.text = _viewModel.GetBossData().bossInfo;
        // The head sprite is the tinyIcon of the resource whose code is the current boss resource
        // code. The frame image is not set here.
        Resource hero = DataHelper.GetResource(_viewModel.GetCurBossResCode());
        UIUtils.SetSprite(_headImg, hero.tinyIcon);
        // Only the skill list at index 0 is shown.
        SetBossSkill(_viewModel.GetBossSkills(0));
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_bossInfoCloseBtn).onClick = Close;
        UIEventTrigger.Get(_closeBtn).onClick = Close;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_bossInfoCloseBtn).onClick = null;
        UIEventTrigger.Get(_closeBtn).onClick = null;
    }

    private void SetBossSkill(List<Skill> skills)
    {
        // A null list returns early and leaves the icons from the previous refresh in place.
        if (skills == null)
        {
            return;
        }
        // A list of exactly eight skills uses the first template, objs[0]. Any other count,
        // including zero, uses objs[1].
        if (skills.Count == SKILL_COUNT_EIGHT)
        {
            _skillIconObj = _scrollRect.GetComponent<UIComponents>().objs[0];
        }
        else
        {
            _skillIconObj = _scrollRect.GetComponent<UIComponents>().objs[1];
        }
        _skillIcon = _skillIconObj.AddComponent<SkillIcon>();
        _skillIcons.Clear();
        // The pool entries for the template are cleared before new icons are drawn from it, and
        // _skillIcons is reset to match.
        GameObjectPool.ClearObject(_skillIcon.gameObject);
        for (int i = 0; i < skills.Count; i++)
        {
            GameObject obj = GameObjectPool.GetObject(_skillIcon.gameObject).obj;
            obj.SetActive(true);
            SkillIcon skillIcon = obj.GetComponent<SkillIcon>();
            skillIcon.InitComponent();
            // Parenting with worldPositionStays false keeps each icon's local layout inside the
            // scroll content.
            skillIcon.transform.SetParent(_scrollRect.content.transform, false);
            skillIcon.SetSkillIcon(skills[i]);
            _skillIcons.Add(skillIcon);
        }
        // After the loop, the template is moved under the dialog root and hidden, so it is not
        // laid out as a skill in the scroll content.
        _skillIcon.transform.SetParent(transform);
        _skillIcon.gameObject.SetActive(false);
    }
}
