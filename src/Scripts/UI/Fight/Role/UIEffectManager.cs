/*
 * Creates UI effects through the object factory and later tears them down. The factory passes the
 * object to a callback, which tags it, parents it and sets its layer, and only then is the
 * caller's callback given the transform.
 */
using UnityEngine;
using UnityEngine.Events;

public class UIEffectManager : SingleBase {

    private static string UIEFFECT_TAG = "UIEFFECT_TAG";
    private static string UNSORTING_ORDER_TAG = "UNSORTING_ORDER_TAG";

    /// <summary>
    /// 创建一个ui特效 destroy后会自动回收
    /// </summary>
    /// <param name="baseView"></param>
    /// <param name="effectName"></param>
    public void ShowUIEffect( BaseView baseView , string effectName ,Transform parent , string defaultUIAssetBundle = "ui_effect" , System.Action<Transform> _cb = null , string _layer = null ) {
        System.Action<GameObject> cb = (GameObject _go)=>{
            _go.tag = UIEFFECT_TAG;
            _go.transform.SetParent(parent , false);
            // With no layer given, the object and its children go on the FontUI layer.
            if (string.IsNullOrEmpty(_layer)) TransfromUtils.SetTransforLayer(_go,"FontUI",true);
            else TransfromUtils.SetTransforLayer(_go, _layer, true);
			if(_cb != null) _cb(_go.transform);
		};
		gameObjectFactory.GameObjectFactory.Instance.GetGameObject( effectName , cb );
	}
	
    /// <summary>
    /// 销毁特效
    /// </summary>
    /// <param name="baseView"></param>
    /// <param name="effectTf"></param>
    public void DestroyUIEffect( BaseView baseView , Transform effectTf ) {
		
		// Deactivated first so it vanishes at once, before the destroy that follows.
		effectTf.gameObject.SetActive(false);
		Object.Destroy( effectTf.gameObject , 0 );
	}
}
