/*
 * Shows an amount out of a total, both as text and on a Slider on the same object.
 */
using UnityEngine;
using UnityEngine.UI;

using game;

public class Progressbar:CustormComponent
{
	private UIText _barText;
	protected override void InitComponent()
    {
        _barText = uiComponents.texts[0] as UIText;
    }

	public void UpdatePrefab(int amout,int totalAmount)
	{
		_barText.text = string.Format("{0}/{1}",amout,totalAmount);
		// maxValue is set before value so the value is clamped against the new range; for example,
		// 30 of 50 shows "30/50" and a slider at 30 out of 50.
		GetComponent<Slider>().maxValue = totalAmount;
		GetComponent<Slider>().value =amout;
	}
}
