/*
 * Flag cell for a country. InitComponent must run first to cache the flag image. Refresh hides the
 * cell for null data and otherwise shows the country's icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class CountryItem : MonoBehaviour
{
    public Image flagImage;
    
    public Country country;

    public void InitComponent()
    {
        var uiC = GetComponent<UIComponents>();
        flagImage = uiC.images[0];
    }

    public void Refresh(object data)
    {
        if(data == null)
        {
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);
        country = data as Country;
        UIUtils.SetSprite(flagImage, country.icon, null);
    }
}
