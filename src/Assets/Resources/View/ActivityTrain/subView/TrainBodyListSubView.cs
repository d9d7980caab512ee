/*
 * Drives one training slot in a list. InitComponent caches texts, images and lock objects from
 * UIComponents by index. SetLockImgShow toggles the lock icons and rebinds their click callback,
 * and SetTrainItemBG picks the slot background and selection frame from a status number.
 * InitComponent has to run before the other two methods, which use the cached fields.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class TrainItem : MonoBehaviour
{
    public Text numText;//前面的数字  
    public Image rightImage;//右箭头图片  
    public Image leftImage;//左箭头图片  
    public Image bgImage;//背景图片  
    public Image selectedImage;//选中时候的图片,边框  
    public Image rowRightImage;//右箭头图片  
    public Image rowLeftImage;//左箭头图片  
    public ActorSite actorSite;
    public GameObject _lockRootObj;//小锁解锁对象  
    public GameObject _lockEndObj;//锁的位置再最后一个  
    public GameObject _lockEndLeftObj;//锁的位置再最左面的那个  
    public void InitComponent()
    {
        UIComponents uiData = this.GetComponent<UIComponents>();
        numText = uiData.texts[0];
        rightImage = uiData.images[0];
        leftImage = uiData.images[1];
        // The row arrows are read from indices 5 (right) and 4 (left), so the UIComponents image
        // list must keep that order.
        rowRightImage = uiData.images[5];
        rowLeftImage = uiData.images[4];
        bgImage = uiData.images[2];
        selectedImage = uiData.images[3];

        _lockRootObj = uiData.objs[0];
        _lockEndObj = uiData.objs[1];
        _lockEndLeftObj = uiData.objs[2];

    }
  /// <summary>  
  /// 设置小锁是否显示  
  /// </summary>  
  /// <param name="bShow">true：显示</param>  
    public void SetLockImgShow(bool bShow,bool bleftEnd=false,bool bEnd=false ,System.Action<GameObject> callBack = null)
    {
        _lockRootObj.SetActive(bShow);
        //要显示且是最后一个  
        if (bShow == true && bEnd == true)
        {
            //判断锁的位置靠左 还是靠右  
            if (bleftEnd)
            {
                _lockEndLeftObj.SetActive(true);
            }
            else
            {
                _lockEndObj.SetActive(true); 
            }
        }
        else { 
            _lockEndLeftObj.SetActive(false);
            _lockEndObj.SetActive(false);    
        }
        AddLockLisition(callBack);//添加事件  
    }
    private void AddLockLisition(System.Action<GameObject> callBack = null) {
        // The handlers are reassigned on every call, so the callback passed last is the one that
        // fires, and a null callback makes clicks do nothing. The root lock needs at least one
        // child, because its first child is the click target.
        UIEventTriggerInScrollRect.Get(_lockRootObj.transform.GetChild(0).gameObject).onClick = (go) =>
            {
                if (callBack != null)
                {
                    callBack(go);
                }
            };
        UIEventTriggerInScrollRect.Get(_lockEndObj).onClick = (go) =>
        {
            if (callBack != null)
            {
                callBack(go);  
            }
        };
        UIEventTriggerInScrollRect.Get(_lockEndLeftObj).onClick = (go) =>
        {
            if (callBack != null)
            {
                callBack(go);
            }
        };

    }
  /// <summary>  
  /// 训练插槽背景图片的显示  
  /// </summary>  
  /// <param name="status">status==-1:非训练状态下；status==0：训练开放但是还没有训练英雄；status>0：训练开放且训练英雄</param>  
    public void SetTrainItemBG(int status) {
        selectedImage.gameObject.SetActive(false);  
        // For example, status 3 gives training_site_bg_2 with the selection frame, while -1 gives
        // bg_0 and 0 gives bg_1, both without it. A status below -1 changes no sprite but still
        // hides the frame.
        if (status==-1)
        {
            UIUtils.SetSprite(bgImage, "training_site_bg_0");
        }
        else if (status==0)
        {
            UIUtils.SetSprite(bgImage, "training_site_bg_1");  
        }
        else if (status>0)
        {
            UIUtils.SetSprite(bgImage, "training_site_bg_2");
            selectedImage.gameObject.SetActive(true);   
        }
    }
}
