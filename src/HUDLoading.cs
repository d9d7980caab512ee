/*
 * Reference-counts loading requests so the HUD is shown on the first Show and hidden only when
 * Remove brings the count back to zero. Show, Show, Remove leaves it visible, and extra Remove
 * calls keep the count at zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUDLoading : HUDView
{
    public const string UI_RES_NAME = "HUDPanel";

    private static int _count = 0;

    public static void Show(string message = null)
    {
        _count ++;
        if (_count == 1)
        {
            APIGame.viewManager.ShowView<HUDLoading>(message);
        }        
    }

    public static void Remove()
    {
        _count = System.Math.Max(_count - 1, 0);
        if (_count == 0)
        {
            APIGame.viewManager.HideView<HUDLoading>();
        }        
    }
}
