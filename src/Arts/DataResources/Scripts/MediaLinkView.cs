/*
 * Dialog listing media links for the player's current language. Init resolves the panel's parts,
 * sets the title and turns the hidden objs[1] object into a MediaItem template. Each OnEnter
 * rebuilds the list under _content by cloning that template once per chosen link.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MediaLinkView : MiddleDialog
{
    public const string UI_RES_NAME = "MediaLinkPanel";
    private UIButton _closeButton;
    private UIText _titleText;
    private GameObject _content;
    private GameObject _mediaItem;

    public MediaLinkView()
    {
    }

    public override void AddEffectToView()
    {
        base.AddEffectToView();
        // The close handler set here is cleared in RemoveListener.
        UIEventTrigger.Get(_closeButton).onClick = Close;
    }

    private void InitComponent()
    {
        _closeButton = (UIButton) uiComponents.buttons[0];
        _titleText = (UIText) uiComponents.texts[0];
        _content = uiComponents.objs[0];
        _mediaItem = uiComponents.objs[1];
        var mediaItem = _mediaItem.AddComponent<MediaItem>();
        mediaItem.Initialize();
        // The template stays hidden; only its clones are shown.
        _mediaItem.SetActive(false);
    }

    public override void Init()
    {
        base.Init();
        InitComponent();
        _titleText.text = APIGame.LOC_TEXT("PLAYERINFO_025");
    }

    public override void OnEnter()
    {
        base.OnEnter();
        RefreshMedia();
    }


    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_closeButton).onClick = null;
    }

    private void RefreshMedia()
    {
        // Clearing first keeps repeated OnEnter calls from stacking duplicate entries.
        TransFormUtil.DestroyChildren(_content.transform);
        // Keeps one link per code: a current-language link always overwrites, while a "default"
        // link fills in only when the code has no entry yet. So for code X with both a default and
        // a current-language link, the current-language one wins in either source order.
        var codeMediaLinkMap = new Dictionary<string, MediaLink>();
        var mediaLinks = DataHelper.GetMediaLinks();
        foreach (var mediaLink in mediaLinks)
        {
            if (mediaLink.language == APIGame.languageManager.language)
            {
                codeMediaLinkMap[mediaLink.code] = mediaLink;
            }
            else if (mediaLink.language == "default")
            {
                MediaLink mediaLink2;
                codeMediaLinkMap.TryGetValue(mediaLink.code, out mediaLink2);
                if (mediaLink2 == null)
                {
                    codeMediaLinkMap[mediaLink.code] = mediaLink;
                }
            }
        }
        var mediaList = codeMediaLinkMap.Values.ToList();
        // Sorting by sn sets the display order, since dictionary value order isn't defined.
        mediaList.Sort((x, y) => x.sn.CompareTo(y.sn));
        for (var i = 0; i < mediaList.Count; i++)
        {
            var mediaLink = mediaList[i];
            var mediaTran = Object.Instantiate(_mediaItem, _content.transform);
            mediaTran.SetActive(true);
            var item = mediaTran.GetComponent<MediaItem>();
            // Clones normally carry the template's MediaItem; the fallback adds one otherwise.
            if (item == null)
                item = mediaTran.AddComponent<MediaItem>();
            item.Initialize();
            item.UpdatePrafab(mediaLink);
        }
    }
}
