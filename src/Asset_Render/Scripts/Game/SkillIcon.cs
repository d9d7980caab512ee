/*
 * Binds one skill to an icon button. InitComponent takes the images, label and child objects from
 * the attached UIComponents lists. SetSkillIcon fills them from a Skill and wires the
 * press-scaling and tooltip handlers, and Fade animates the alpha of the three images.
 * InitComponent must run first, because mask and skillBG are assigned nowhere else and both other
 * methods read them.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Plugins;

public class SkillIcon : MonoBehaviour
{
    public GameObject effectPos;

    public GameObject skillObj;
    public GameObject _engrySlider;
    private Image mask;
    private Image skillBG;

    private Text skillMark;
    public Image icon
    {
        get;
        private set;
    }


    public void InitComponent()
    {

        UIComponents uiData = GetComponent<UIComponents>();
        this.icon = uiData.images[0];
        this.mask = uiData.images[1];
        this.skillBG = uiData.images[2];
        this.skillMark = uiData.texts[0];
        this.effectPos = uiData.objs[0];
        this.skillObj = uiData.objs[1];
        this._engrySlider = uiData.objs[2];

        UIUtils.SetSprite(this.mask, "mask_skill_icon");

    }
    /// <summary>  
    /// 设置怒气值显示  
    /// </summary>  
    /// <param name="skill"></param>  
    public void SetSkillIcon(Skill skill)
    {
        // The press and release handlers are attached before the null check, so the icon still
        // scales on touch when no skill is given.
        UIEventTrigger.Get(this.gameObject).onDown = go =>
        {
            this.transform.localScale = Vector3.one * 1.2f;

        };

        //按下效果:先缩放(放大)然后回到最初  
        UIEventTrigger.Get(this.gameObject).onUp = go =>
        {
            this.transform.localScale = Vector3.one;
        };

        if (skill == null)
        {
            return;
        }
        
        if (skill.resource != null)
        {
            UIUtils.SetSprite(this.icon, skill.resource.icon);
        }


        this.skillMark.text = skill.mark;

        #region 显示技能描述
        // The lambda captures this call's skill and hands it to the tips manager as the tip data,
        // which is shown vertically beside this icon.
        UIEventTrigger.Get(this.gameObject).onTips = p =>
        {
            TipsManager.TipsData data = new TipsManager.TipsData();
            data.trigger = this.gameObject;
            data.direction = TipsDirection.VERTICAL;
            data.data = skill;
            APIGame.tipsManager.ShowTips<TipsClickView>(data);
        };
        #endregion

        if (_engrySlider == null)
        {
            return;
        }
        //控制激怒值是否显示  
        this._engrySlider.SetActive(false);
        // One child pip is shown per point of cost. With apCost 2 and five children, children 0
        // and 1 are on and 2 to 4 are off. A cost above the child count turns all of them on, and
        // a cost of zero or less leaves the whole slider hidden.
        if (skill.apCost > 0)
        {
            this._engrySlider.SetActive(true);
            for (int i = 0; i < this._engrySlider.transform.childCount; i++)
            {
                if (i < skill.apCost)
                {
                    this._engrySlider.transform.GetChild(i).gameObject.SetActive(true);
                }
                else
                {
                    this._engrySlider.transform.GetChild(i).gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Zero-length tweens first set all three images to alpha 0, and then tweens run from there to
    /// endValue; for example, Fade(1, 0.5f) fades the icon in over half a second.
    /// </summary>
    public void Fade(float endValue,float time)
    {
        ShortcutExtensions46.DOFade(this.icon, 0f, 0f);
        ShortcutExtensions46.DOFade(this.mask, 0f, 0f);
        ShortcutExtensions46.DOFade(this.skillBG, 0f, 0f);
        ShortcutExtensions46.DOFade(this.icon, endValue, time);
        ShortcutExtensions46.DOFade(this.mask, endValue, time);
        ShortcutExtensions46.DOFade(this.skillBG, endValue, time);
    }
}
