/*
 * One entry in the media list: UpdatePrafab shows a link's image, and clicking the entry's button
 * opens that link's URL.
 */
using UnityEngine;
using UnityEngine.UI;

public class MediaItem : CustormComponent
{
    private UIButton _linkButton;
    private Image _mediaImage;
    private MediaLink _mediaLink;

    protected override void InitComponent()
    {
        // Relies on the prefab's first button and first image.
        _linkButton = (UIButton)uiComponents.buttons[0];
        UIEventTrigger.Get(_linkButton).onClick = OnMediaLinkClick;
        _mediaImage = uiComponents.images[0];
    }

    public void UpdatePrafab(MediaLink mediaLink)
    {
        // Kept so the click handler can read the link's url.
        _mediaLink = mediaLink;
        UIUtils.SetSprite(_mediaImage, _mediaLink.resource.image);
    }

    private void OnMediaLinkClick(GameObject obj)
    {
        Application.OpenURL(_mediaLink.url);
    }
}
