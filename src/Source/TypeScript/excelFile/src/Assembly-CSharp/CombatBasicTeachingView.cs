/*
 * Shows a site's teaching guide during combat as an overlay of text items, images and a looping
 * video. RefreshData takes the site id from CombatStartData, rebuilds the guide objects and opens
 * the panel. Show and Hide animate panel objs[3] between the reopen button and the centre while
 * fading images[0] and starting or stopping the video. HideOver finishes each close once its
 * animation ends. The first close after each RefreshData also sends FIRST_CLOSE to the CombatView
 * object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 战斗中的基础教学视图
/// </summary>
public class CombatBasicTeachingView : BaseView
{
    public const string UI_RES_NAME = "VideoPanel";
    public const string FIRST_CLOSE = "firstClose";

    private const float TWEEN_TIME = 0.5f;

    private RawImage rawImage;
    private GameObject[] gos;

    private int siteid;
    private MediaPlayerCtrl mpc;

    private bool firstOpen;

    public override void Init()
    {
        base.Init();

        currentSortingOrder = 4000;

        UIEventTrigger.Get(uiComponents.buttons[0]).onClick = Hide;
        UIEventTrigger.Get(uiComponents.buttons[1]).onClick = Show;

        rawImage = uiComponents.objs[0].GetComponent<RawImage>();

        mpc = rawImage.gameObject.AddComponent<MediaPlayerCtrl>();
        // The video player renders onto the RawImage's own object, and because of the flags below
        // it starts on load and repeats.
        mpc.m_TargetMaterial = new GameObject[] { rawImage.gameObject };
        mpc.m_bAutoPlay = true;
        mpc.m_bLoop = true;
        uiComponents.texts[0].text = DataHelper.GetLocalTexts()["COMBAT_BASIC_TEACHING_001"].text;
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        
        // data must be a CombatStartData; with any other type the cast yields null and this line
        // throws.
        siteid = (data as CombatStartData).site.id;

        // The guide objects are built before Show so the content is in place when the panel
        // animates in.
        Create();

        firstOpen = true;
        Show();
    }

    private void Create()
    {
        //destroy
        if (gos != null)
        {
            // Clears the guide objects from the previous RefreshData before building new ones.
            for (int i = 0; i < gos.Length; i++)
            {
                GameObject.Destroy(gos[i]);
            }
        }

        List<Guide> l = DataHelper.GetGuide(siteid);
        l.Sort(SortGuide);
        // The array is sized for every entry, but only text and image entries fill slots, so
        // trailing slots stay null when there are video entries.
        gos = new GameObject[l.Count];

        int _index = 0;

        for (int i = 0; i < l.Count; i++)
        {
            Guide _com = l[i];
            if (_com.type == 3)
            {
                // Each text entry is a clone of the template objs[2] and goes under container
                // objs[5]; passing false keeps the clone's local layout.
                GameObject _textGo = GameObject.Instantiate(uiComponents.objs[2]);
                UIText _text = _textGo.GetComponent<UIText>();
                _text.text = _com.text;
                _textGo.SetActive(true);
                _textGo.transform.SetParent(uiComponents.objs[5].transform, false);

                gos[_index] = _textGo;
                _index++;
            }
            else if (_com.type == 2)
            {
                //create
                GameObject _imgGo = new GameObject();
                Image img = _imgGo.AddComponent<Image>();

                // The sprite may arrive through this callback after Create returns; SetNativeSize
                // then sizes the image to it.
                System.Action<Sprite> _a = (_sp) =>
                {
                    img.sprite = _sp;
                    img.SetNativeSize();
                };

                textureFactory.TextureFactory.Instance.GetTexture<Sprite>(_com.resource.image, _a, true);
                
                _imgGo.transform.SetParent(uiComponents.objs[5].transform, false);

                gos[_index] = _imgGo;
                _index++;
            }
            else //type==1
            {
                //create
                mpc.Load(_com.resource.movieclip);
            }
        }
    }

    /// <summary>
    /// Sorts by sn in ascending order: sn 2 against 1 returns 1, so sn 1 comes first. The comparer
    /// never returns 0, so entries with equal sn have no fixed order.
    /// </summary>
    private int SortGuide(Guide _g0, Guide _g1)
    {
        if (_g0.sn > _g1.sn)
        {
            return 1;
        }
        else
        {
            return -1;
        }
    }

    private void Show(GameObject go = null)
    {
        uiComponents.objs[4].SetActive(true);
        uiComponents.buttons[1].gameObject.SetActive(false);
        uiComponents.objs[3].SetActive(true);

        //预初始化
        uiComponents.objs[3].transform.localScale = Vector3.zero;

        uiComponents.objs[3].GetComponent<RectTransform>().DOLocalMove(Vector3.zero, TWEEN_TIME);
        uiComponents.objs[3].transform.localPosition = uiComponents.buttons[1].transform.localPosition;
        uiComponents.objs[3].GetComponent<RectTransform>().DOScale(1, TWEEN_TIME).OnComplete(ShowOver);

        //rect
        uiComponents.images[0].color = new Color(uiComponents.images[0].color.r, uiComponents.images[0].color.g, uiComponents.images[0].color.b, 0f);
        // Alpha is set to zero first, so the fade always runs from fully clear to opaque in 0.5
        // seconds.
        uiComponents.images[0].DOFade(1, TWEEN_TIME);

        mpc.Play();
    }

    private void Hide(GameObject go = null)
    {
        uiComponents.objs[3].GetComponent<RectTransform>().DOLocalMove(uiComponents.buttons[1].transform.localPosition, TWEEN_TIME);
        uiComponents.objs[3].GetComponent<RectTransform>().DOScale(0, TWEEN_TIME).OnComplete(HideOver);
        uiComponents.images[0].DOFade(0, TWEEN_TIME);

        // firstOpen is set again by each RefreshData, so only the first close after a refresh
        // sends FIRST_CLOSE. The delay of TWEEN_TIME lines the event up with the end of the hide
        // animation.
        if (firstOpen)
        {
            firstOpen = false;
            System.Action _a = () =>
            {
                superFunction.SuperFunction.Instance.DispatchEvent(APIGame.viewManager.GetView<CombatView>().gameObject, FIRST_CLOSE);
            };

            superTween.SuperTween.Instance.DelayCall(TWEEN_TIME, _a);
        }
    }

    private void ShowOver()
    {
    }

    /// <summary>
    /// Runs once the shrink tween finishes: it hides the panel and objs[4], shows the reopen button
    /// again, and stops the video.
    /// </summary>
    private void HideOver()
    {
        uiComponents.objs[4].SetActive(false);
        uiComponents.buttons[1].gameObject.SetActive(true);
        uiComponents.objs[3].SetActive(false);
        mpc.Stop();
    }

    public override void OnExit()
    {
        base.OnExit();
        // Unloads the video loaded in Create when the view exits.
        mpc.UnLoad();
    }


    public bool IsShow()
    {
        // Stays true from Show until HideOver, including while the hide animation is running.
        return uiComponents.objs[3].gameObject.activeSelf;
    }


    public override void OnBackKeyHandler()
    {
        // The back key closes the guide overlay with the animation and does not exit the view.
        Hide();
    }

    /// <summary>
    /// Tints the RawImage white while it has a texture and black while it has none, and assigns the
    /// colour only when it changes.
    /// </summary>
    private void Update()
    {
        //去黑边
        if(rawImage.texture != null)
        {
            if(rawImage.color != Color.white)
            {
                rawImage.color = Color.white;
            }
        }
        else
        {
            if (rawImage.color != Color.black)
            {
                rawImage.color = Color.black;
            }
        }
    }
}
