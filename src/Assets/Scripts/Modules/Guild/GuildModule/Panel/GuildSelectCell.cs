/*
 * One clickable badge: it clones the prefab under the parent, shows the icon's sprite, and on
 * click broadcasts GUILD_SELECT_BADGE_CHANGE with the icon, then closes the badge dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuildSelectCell
{
	public GameObject gameObject;

	public GuildIcon vo;

	public GuildSelectCell(GuildIcon vo, GameObject prefab, Transform parent)
	{
		this.vo = vo;
		gameObject = Object.Instantiate(prefab, parent);
		UIUtils.SetSprite(gameObject.GetComponent<Image>(), vo.icon);
		UIEventTriggerInScrollRect.Get(gameObject).onClick = OnClickImage;
	}

	private void OnClickImage(GameObject go)
	{
		APIGame.eventManager.Dispatcher(EventNotifyType.GUILD_SELECT_BADGE_CHANGE, vo);
		(APIGame.viewManager.GetView<GuildSelectBadgeView>() as GuildSelectBadgeView).Close();
	}
}
