/*
 * Colours and animates a floating combat label with DOTween. Each motion raises the label's
 * anchored position from where it stands and fades its alpha to zero. All of them end within 0.9
 * seconds, so they finish before the owner destroys the object.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A floating combat number or word over a role (damage, heal, miss …) on the "BloodContainer" prefab.
/// Its owner destroys it after a second.
/// </summary>
public class BloodText : MonoBehaviour
{
    private Text _bloodLabel;

    /// <summary>
    /// Looked up once and then cached. GetComponentInChildren checks this object itself before its
    /// children.
    /// </summary>
    public Text BloodLabel
    {
        get
        {
            if (_bloodLabel == null)
            {
                _bloodLabel = GetComponentInChildren<Text>();
            }
            return _bloodLabel;
        }
    }

    public void PlayAnimation(BloodTextAnim anim)
    {
        RectTransform label = BloodLabel.transform as RectTransform;
        // The as cast yields null when the Text has a plain Transform, and then nothing is
        // animated.
        if (label == null)
        {
            return;
        }
        // Rises are relative to the start: a label at y 20 with NORMAL_FLY ends at y 80.
        float startY = label.anchoredPosition.y;
        switch (anim)
        {
            // The fade starts at 0.6 s and ends at 0.9 s, just after the 0.8 s rise.
            case BloodTextAnim.NORMAL_FLY:
                label.DOAnchorPosY(startY + 60f, 0.8f).SetEase(Ease.OutQuad);
                BloodLabel.DOFade(0f, 0.3f).SetDelay(0.6f);
                break;
            case BloodTextAnim.UP_FLY:
                label.DOAnchorPosY(startY + 100f, 0.6f).SetEase(Ease.OutCubic);
                BloodLabel.DOFade(0f, 0.3f).SetDelay(0.6f);
                break;
            // The label pops from 1.6x to 1x in 0.2 s with a slight overshoot. It rises 60 units
            // from 0.3 s to 0.8 s and fades out from 0.7 s to 0.9 s.
            case BloodTextAnim.STRIKE_FLY:
                label.localScale = Vector3.one * 1.6f;
                label.DOScale(1f, 0.2f).SetEase(Ease.OutBack);
                label.DOAnchorPosY(startY + 60f, 0.5f).SetDelay(0.3f);
                BloodLabel.DOFade(0f, 0.2f).SetDelay(0.7f);
                break;
            case BloodTextAnim.UP_FLY_WORD:
                label.DOAnchorPosY(startY + 40f, 0.9f).SetEase(Ease.OutSine);
                BloodLabel.DOFade(0f, 0.2f).SetDelay(0.7f);
                break;
        }
    }

    public void SetTextColor(BloodTextColor color)
    {
        // Colours are RGBA in 0 to 1, always fully opaque. Any value not listed leaves the colour
        // as it was.
        switch (color)
        {
            case BloodTextColor.RED:
                BloodLabel.color = new Color(1f, 0.2f, 0.2f, 1f);
                break;
            case BloodTextColor.WHITE:
                BloodLabel.color = Color.white;
                break;
            case BloodTextColor.GREEN:
                BloodLabel.color = new Color(0.3f, 1f, 0.3f, 1f);
                break;
            case BloodTextColor.BLUE:
                BloodLabel.color = new Color(0.3f, 0.6f, 1f, 1f);
                break;
            case BloodTextColor.YELLOW_ENGRY:
                BloodLabel.color = new Color(1f, 0.9f, 0.2f, 1f);
                break;
            case BloodTextColor.YELLOW_STRIKE:
                BloodLabel.color = new Color(1f, 0.7f, 0f, 1f);
                break;
        }
    }
}
