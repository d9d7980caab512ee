/*
 * Draws a profile badge from a face id, country code, level and title id. Init must run first to
 * bind the text and image fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatHead : MonoBehaviour {
	private Text level;
	private Image flag;
	private Image face;
	private Image title;

	public void Init(){
		UIComponents components = this.GetComponent<UIComponents> ();
		level = components.texts [0];
		face = components.images [0];
		flag = components.images [1];
		title = components.images [2];
	}

	public void Refresh(int _face, string _country, int _level, int titleId){
		string headIcon = DataHelper.GetFace (_face).resource.icon;
		UIUtils.SetSprite (face, headIcon);
		Country country = DataHelper.GetCountry (_country);
		// An unknown country code falls back to the "US" flag.
		if (country == null) {
            country = DataHelper.GetCountry("US");
        }
		UIUtils.SetSprite (flag, country.icon);
		level.text = _level.ToString ();
		string frameIcon = DataHelper.GetTitle (titleId).resource.icon;
		UIUtils.SetSprite (title, frameIcon);
	}
}
