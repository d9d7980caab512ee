/*
 * Switches the game into and out of an AR mode. Show turns off the main cameras and canvas
 * containers, clears and disables click effects, and pauses the main BGM. It then activates the
 * "ar" object, loading it through GameObjectFactory the first time and reusing the cached instance
 * after that. Hide reverses each of those steps and can show an alert. Hide uses the cached
 * object, so it relies on Show's load having finished.
 */
using UnityEngine;
using gameObjectFactory;

public static class ArView
{
    /// <summary>
    /// Cached AR object shared by Show and Hide; it stays null until the factory callback GetGo
    /// first runs.
    /// </summary>
    private static GameObject go;

    public static void Show()
    {
        // 关闭所有
        APIGame.viewManager.BackSceneCamera.gameObject.SetActive(false);
        APIGame.viewManager.FrontUICamera.gameObject.SetActive(false);
        APIGame.viewManager.BackUICamera.gameObject.SetActive(false);
        APIGame.viewManager.FightCamera.gameObject.SetActive(false);
        APIGame.viewManager.CanvasContainer.gameObject.SetActive(false);
        APIGame.viewManager.CanvasFrontContainer.gameObject.SetActive(false);
        APIGame.viewManager.FightContainer.gameObject.SetActive(false);

        // 清除所有特效
        APIGame.Instance().ClearClickEffect();
        APIGame.Instance().SetClickEffectEnable(false);

        // 音效
        APIGame.audioManager.PauseBGM("bgm_main");

        if (go == null)
        {
            // The load is asynchronous, so the object is activated later in GetGo, not here.
            GameObjectFactory.Instance.GetGameObject("ar", GetGo);
        }
        else
        {
            go.SetActive(true);
        }
    }

    /// <summary>
    /// 网络异步加载cc完毕
    /// </summary>
    /// <param name="_go">Go.</param>
    private static void GetGo(GameObject _go)
    {
        go = _go;
        go.SetActive(true);
    }

    public static void Hide(bool _showAlert)
    {
        Debug.Log("ArView Hide:" + _showAlert);

        // Only the AR object is hidden, and it is kept in the cache so the next Show reactivates
        // it without loading again.
        go.SetActive(false);

        // 打开主要的摄像机
        APIGame.viewManager.BackSceneCamera.gameObject.SetActive(true);
        APIGame.viewManager.FrontUICamera.gameObject.SetActive(true);
        APIGame.viewManager.BackUICamera.gameObject.SetActive(true);
        APIGame.viewManager.FightCamera.gameObject.SetActive(true);
        APIGame.viewManager.CanvasContainer.gameObject.SetActive(true);
        APIGame.viewManager.CanvasFrontContainer.gameObject.SetActive(true);
        APIGame.viewManager.FightContainer.gameObject.SetActive(true);

        // 清除所有特效
        APIGame.Instance().ClearClickEffect();
        APIGame.Instance().SetClickEffectEnable(true);

        // 继续音效
        APIGame.audioManager.UnPauseBGM("bgm_main");

        // The alert callback ignores the chosen option, so the alert only informs the player.
        if (_showAlert)
        {
            var content = TipContent.CreateAlertTip(APIGame.LOC_TEXT("AR_TEXT_004"), APIGame.LOC_TEXT("BUTTON_011"));
            SmallWindowView.Show(content, (type) =>
            {
            });
        }
    }
}
