/*
 * Static UI helpers that load sprites, rescale images, bind click handlers, grey out buttons and
 * open the game's dialog windows. Sprite names that are web addresses are rewritten by CheckUrl
 * and loaded online; all other names go to the sprite factory. Most window helpers build a
 * TipContent, show it through SmallWindowView and map the AlertDialog result the window returns to
 * the caller's callbacks. Greying swaps each graphic's material for one of the shared materials
 * held on APIGame, so UnGreyImage restores that shared default rather than any custom material the
 * graphic had before.
 */
using UnityEngine;
using System;
using System.Reflection;
using UnityEngine.UI;
using System.Collections.Generic;

public static class UIUtils
{
    public static void SetSprite(Image _img, string name, System.Action callBack = null)
    {
        if (String.IsNullOrEmpty(name))
        {
            return;
        }
        
        var lowName = name.ToLower();
        if (lowName.StartsWith("http://") || lowName.StartsWith("https://"))
        {
            name = CheckUrl(name);
            OnlineFileUtils.LoadSprite(name, (sp) =>
            {
                // callBack runs only after a non-null sprite has been assigned, so a failed
                // download leaves the image and the caller untouched.
                if (sp != null)
                {
                    _img.sprite = sp;
                    if (callBack != null)                 
                        callBack();
                }
            });
            
            return;
        }
        else
        {
            textureFactory.SpriteFactory.SetSprite(_img, name, true, false, false, callBack);
        }
    }

    /// <summary>
    /// For an in-app resource URL the file extension is removed and the folder gains a platform
    /// suffix. For example "…/inappresource/a/b.png" becomes "…/inappresource/a/b", then
    /// "…/inappresource_$&lt;platform&gt;/a/b", and the fmt call is given values for platform and
    /// language before the host is picked.
    /// </summary>
    public static string CheckUrl(string url)
    {
        string platform = string.Empty;
        platform = UnityUtils.PLATFORM_ANDROID;
        // The extension is cut at the last dot only for in-app resource URLs; other URLs keep
        // their full path.
        if (url.Contains("/inappresource/"))
        {
            int dotIndex = url.LastIndexOf('.');
            url = url.Substring(0, dotIndex);
        }

        url = url.Replace("/inappresource/", "/inappresource_$<platform>/");
        url = url.fmt(new Dictionary<string, string>() { { "platform", platform }, { "language", APIGame.languageManager.language } });
        return GameUtil.SelectHostName(url);

    }

    public static void SetSpriteWillBeDisposed(Image _img, string name)
    {
        textureFactory.SpriteFactory.SetSprite(_img, name, false);
    }

    public static void FlipX(Transform transform) {
        transform.localScale = new Vector3(transform.localScale.x * -1, transform.localScale.y, transform.localScale.z);
    }

    public static void FlipY(Transform transform) {
        transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y * -1, transform.localScale.z);
    }
    /// <summary>
    /// Sets onClick to null, which drops whatever single handler the Bind methods assigned.
    /// </summary>
    public static void UnbindClickDelegate(UnityEngine.Object obj)
    {
        UIEventTrigger.Get(obj).onClick = null;
    }

    /// <summary>
    /// Each Bind overload assigns onClick rather than adding to it, so binding again replaces the
    /// previous handler.
    /// </summary>
    public static void BindClickDelegate(UnityEngine.Object obj, Action<GameObject> func)
    {
        UIEventTrigger.Get(obj).onClick = (GameObject go) =>
        {

            func(go);

        };
    }

    public static void BindClickDelegate(UnityEngine.Object obj, Action func)
    {
        UIEventTrigger.Get(obj).onClick = (GameObject go) =>
        {
            func();
        };
    }

	public static void BindClickDelegate<T>(UnityEngine.Object obj, Action<GameObject, T> func, T data) {
		UIEventTrigger.Get(obj).onClick = BindDelegate<T> (func, data);
	}

    /// <summary>
    /// data is copied into upVal when the delegate is built, so reassigning the caller's variable
    /// afterwards does not change what the handler receives.
    /// </summary>
    public static UIEventTrigger.VoidDelegate BindDelegate<T>(Action<GameObject, T> func, T data)
    {
        T upVal = data;
        return (GameObject go) =>
        {
            func(go, upVal);
        };
    }
    public static void GreyImage(MaskableGraphic image)
    {
        if (image != null)
        {
            image.material = APIGame.uiDefaultGreyMaterial;
        }
    }

    public static void UnGreyImage(MaskableGraphic image)
    {
        if (image != null)
        {
            image.material = APIGame.uiDefaultMaterial;
        }
    }

    public static void DarkImage(MaskableGraphic image)
    {
        if (image != null)
        {
            image.material = APIGame.uiDefaultDarkMaterial;
        }
    }

  

    /// <summary>
    /// GetComponentsInChildren includes the button's own object but, by default, skips inactive
    /// children, so graphics that are hidden at this moment keep their current material.
    /// </summary>
    public static void SetButtonDisable(Button button, bool isDisable)
    {
        MaskableGraphic[] graphics = button.gameObject.GetComponentsInChildren<MaskableGraphic>();
        button.interactable = !isDisable;
        if (isDisable)
        {
            graphics.Each(GreyImage);
        }
        else
        {
            graphics.Each(UnGreyImage);
        }
    }

    /// <summary>
    /// Same as SetButtonDisable but for UIButton, using plain loops.
    /// </summary>
    public static void SetButtonGray(UIButton button,bool isDisable)
    {
        MaskableGraphic[] graphics = button.gameObject.GetComponentsInChildren<MaskableGraphic>();
        button.interactable = !isDisable;
        if (isDisable)
        {
            for (int i = 0; i < graphics.Length;i++ )
            {
                GreyImage(graphics[i]);
            }
        }
        else
        {
            for (int i = 0; i < graphics.Length; i++)
            {
                UnGreyImage(graphics[i]);
            }
        }
    }

    /// <summary>
    /// Scales the image uniformly so that its height matches the front canvas container. For a
    /// 1536-high container and a 1024×768 image, disY = 2, giving 2048×1536. Height is set first;
    /// the width line still reads the original width because only the height has changed at that
    /// point.
    /// </summary>
    public static void SetIpadSpriteScale(Image image)
    {
        float disY;
        var cc = (APIGame.viewManager.CanvasFrontContainer.transform as RectTransform).rect;
        disY = cc.height / (image.transform as RectTransform).rect.height;
        (image.transform as RectTransform).SetHeight((APIGame.viewManager.CanvasFrontContainer.transform as RectTransform).rect.height);
        (image.transform as RectTransform).SetWidth((image.transform as RectTransform).rect.width * disY);
    }

    /// <summary>
    /// Scales uniformly so that the width matches the container. For a 2436-wide container and a
    /// 1218×600 image the factor is 2, giving 2436×1200; the height is scaled before the width, and
    /// both use the pre-change rect.
    /// </summary>
    public static void SetIphoneXSpriteScale(Image image)
    {
        float disY;
        var cc = (APIGame.viewManager.CanvasFrontContainer.transform as RectTransform).rect;
        disY = cc.width / (image.transform as RectTransform).rect.width;
        (image.transform as RectTransform).SetHeight((image.transform as RectTransform).rect.height * disY);
        (image.transform as RectTransform).SetWidth((image.transform as RectTransform).rect.width * disY);
    }

    /// <summary>
    /// Width-fit scaling, identical to SetIphoneXSpriteScale but for a RawImage.
    /// </summary>
    public static void SetGameCGScale(RawImage image)
    {
        float disY;
        var cc = (APIGame.viewManager.CanvasFrontContainer.transform as RectTransform).rect;
        disY = cc.width / (image.transform as RectTransform).rect.width;
        (image.transform as RectTransform).SetHeight((image.transform as RectTransform).rect.height * disY);
        (image.transform as RectTransform).SetWidth((image.transform as RectTransform).rect.width * disY);
    }

    /// <summary>
    /// A null error is ignored. The text comes from the error-code table and falls back to
    /// err.ToString() when no entry exists or the entry is empty.
    /// </summary>
    public static void ShowErrorToast(ServiceError err)
    {
        if (err == null)
            return;

        string message = DataHelper.GetErrorMessage(err.errorCode);
        Toast.Show(!string.IsNullOrEmpty(message) ? message : err.ToString(), 2.0f, UITextStyleType.UI_Middle_6E5105br_In_Toast);
    }

    public static void ShowErrorAlert(ServiceError err)
    {
        if (err == null)
            return;
        string message = DataHelper.GetErrorMessage(err.errorCode);
        ShowAlertTipWindow(!string.IsNullOrEmpty(message) ? message : err.ToString());
    }

    /// <summary>
    /// Empty message falls back to the localized network-error text. A non-empty anotherBtn gives a
    /// two-button tip; otherwise a single-button alert is shown. handler receives true only when
    /// the result is AlertDialog.OK.
    /// </summary>
    public static void ShowRetryAlert(string message, string anotherBtn, System.Action<bool> handler)
    {
        message = !string.IsNullOrEmpty(message) ? message : APIGame.LOC_TEXT("RETRY_NETWORK_ERROR");
        TipContent tip = !string.IsNullOrEmpty(anotherBtn) ? TipContent.CreateTodoTip(message, APIGame.LOC_TEXT("BUTTON_022"), anotherBtn) : TipContent.CreateAlertTip(message, APIGame.LOC_TEXT("BUTTON_022"));
        SmallWindowView.Show(tip, (type) =>
            {
                handler(type == AlertDialog.OK);
            });
    }


    public static void ShowRetryAlert(System.Action<bool> handler)
    {
        ShowRetryAlert(null, APIGame.LOC_TEXT("BUTTON_021"), handler);
    }

    /// <summary>
    /// Appends the status code to the message, e.g. "…(404)". With displayHelp false the second
    /// label is empty, so the overload shows only one button.
    /// </summary>
    public static void ShowRetryAlertOnHelp(int statusCode, System.Action<bool> handler, bool displayHelp=true)
    {
        string message = string.Format("{0}({1})", APIGame.LOC_TEXT("RETRY_NETWORK_ERROR"), statusCode);
        ShowRetryAlert(message, !displayHelp?string.Empty:APIGame.LOC_TEXT("BUTTON_035"), handler);
    }

    /// <summary>
    /// Passing null for both texts yields the default message in a single-button alert.
    /// </summary>
    public static void ShowRetryAlertOneButtton(System.Action<bool> handler)
    {
        ShowRetryAlert(null, null, handler);
    }

    /// <summary>
    /// Unlike the other retry helpers, handler gets the raw AlertDialog, so the caller can tell the
    /// third (help) button apart from the others.
    /// </summary>
    public static void ShowRetryAlertWithHelp(System.Action<AlertDialog> handler,bool displayHelp)
    {
        TipContent tip = TipContent.CreateTodoWithHelpTip(APIGame.LOC_TEXT("RETRY_NETWORK_ERROR"), APIGame.LOC_TEXT("BUTTON_022"), APIGame.LOC_TEXT("BUTTON_021"), !displayHelp?string.Empty:APIGame.LOC_TEXT("BUTTON_035"));
        SmallWindowView.Show(tip, (type) =>
        {
            handler(type);
        });
    }

    /// <summary>
    /// Three outcomes. A non-zero membership check shows a subscription prompt. Otherwise an empty
    /// or missing crystal list shows a generic prompt that opens the diamond shop page. Any other
    /// case opens DiamondNotEnoughView with the cost. _callBack is invoked only in the generic
    /// prompt, and only on OK.
    /// </summary>
    public static void ShowCrystalNotEnoughTipWindow(float costNum, System.Action _callBack = null)
    {
        if (GameData.actor.CheckCrystalGetFormFirstBuyMembership(costNum) != 0)
        {
            // The LOW result selects one message; every other non-zero result selects the second.
            string mesage = GameData.actor.CheckCrystalGetFormFirstBuyMembership(costNum) == MembershipParams.LOW ? APIGame.LOC_TEXT("SHOP_TEXT_92") : APIGame.LOC_TEXT("SHOP_TEXT_93");
            string btn1 = APIGame.LOC_TEXT_N("BUTTON_011");
            string btn2 = APIGame.LOC_TEXT_N("BUTTON_007");
            TipContent tip = TipContent.CreateTodoTip(mesage, btn1, btn2).SetTextStyle(UITextStyleType.UI_Normal_6C3218_32);
            SmallWindowView.Show(tip, (type) =>
            {
                if (type == AlertDialog.OK)
                {
                    // The membership check is evaluated again when OK is pressed, and that value
                    // is passed to the view.
                    APIGame.viewManager.ShowView<SubscriptionView>(GameData.actor.CheckCrystalGetFormFirstBuyMembership(costNum));
                }
            });
            return;
        }

        var crystalList = APIGame.viewModelManager.shopViewModel.GetCrystales();
        if (crystalList == null || crystalList.Count == 0)
        {
            string mesage = APIGame.LOC_TEXT("SHOP_TEXT_04");
            string btn1 = APIGame.LOC_TEXT_N("BUTTON_011");
            string btn2 = APIGame.LOC_TEXT_N("BUTTON_007");
            TipContent tip = TipContent.CreateTodoTip(mesage, btn1, btn2).SetTextStyle(UITextStyleType.UI_Normal_6C3218_32);
            SmallWindowView.Show(tip, (type) =>
                {
                    if (type == AlertDialog.OK)
                    {
                        if (_callBack != null)
                        {
                            _callBack();
                        }
                        APIGame.ddnaManager.SendGameFlow("CRYSTAL_NOT_ENOUGH_OPEN_STORE", "<NULL>", string.Empty, string.Empty);
                        // If a shop view is already open, the views above it are popped before the
                        // shop page is opened.
                        if (APIGame.viewManager.GetView<ShopTotalView>() != null)
                        {
                            APIGame.viewManager.PopViewUntil<ShopTotalView>();
                        }
                        GameUtil.OpenShop((int)ShopPage.SHOP_PAGE_DIAMOND);
                    }
                });
        }
        else
        {
            DiamondNotEnoughView.Show(costNum);
        }
    }

    public static void ShowGoldNotEnoughTipWindow()
    {
        string mesage = APIGame.LOC_TEXT("SHOP_TEXT_15");
        string btn1 = APIGame.LOC_TEXT_N("BUTTON_011");
        string btn2 = APIGame.LOC_TEXT_N("BUTTON_007");
        TipContent tip = TipContent.CreateTodoTip(mesage, btn1, btn2).SetTextStyle(UITextStyleType.UI_Normal_6C3218_32);
        SmallWindowView.Show(tip, (type) =>
            {
                if (type == AlertDialog.OK)
                {
                    APIGame.ddnaManager.SendGameFlow("GOLD_NOT_ENOUGH_OPEN_STORE", "<NULL>", string.Empty, string.Empty);
                    if (APIGame.viewManager.GetView<ShopTotalView>() != null)
                    {
                        APIGame.viewManager.PopViewUntil<ShopTotalView>();
                    }
                    GameUtil.OpenShop((int)ShopPage.SHOP_PAGE_GOLD);
                }
            });
    }

    public static void ShowGoToMonthLyCardTipWindow(string content)
    {
        string btn1 = APIGame.LOC_TEXT_N("BUTTON_011");
        string btn2 = APIGame.LOC_TEXT_N("BUTTON_007");
        TipContent tip = TipContent.CreateTodoTip(content, btn1, btn2).SetTextStyle(UITextStyleType.UI_Normal_6C3218_32);
        SmallWindowView.Show(tip, (type) =>
            {
                if (type == AlertDialog.OK)
                {
                    GameUtil.OpenShop((int)ShopPage.SHOP_PAGE_MONTH);
                }
            });
    }

    public static void ShowFitnessNotEnoughTipWindow()
    {
        ShopFitness fitness = DataHelper.GetShopFitness();
        string message = APIGame.LOC_TEXT_N("FITNESS_VALE_01", fitness.fitness);
        string content = APIGame.LOC_TEXT_N("FITNESS_TIP_01");
        string btn1 = APIGame.LOC_TEXT_N("BUTTON_007");
        string btn2 = APIGame.LOC_TEXT_N("BUTTON_009", fitness.price.amount);
        // In the other helpers the first button label given to CreateTodoTip is the one that
        // reports OK, so here the price button (btn2) triggers the purchase and btn1 reports
        // Cancel.
        TipContent tip = TipContent.CreateTodoTip(message, content, btn2, btn1).SetTextStyle(UITextStyleType.UI_Normal_Line_1FFEDB_12, UITextStyleType.UI_Normal_6C3218_32).SetButtonSytle(UITextStyleType.UI_Normal_Line_6C3218_17, UITextStyleType.UI_Bold_6E5105_15);
        SmallWindowView.Show(tip, (type) =>
        {
            if (type == AlertDialog.OK)
            {
                GameService.BuyFitness((response) =>
                    {
                        // FITNESS_CHANGED is sent only when CheckResponse accepts the purchase
                        // response.
                        if (GameUtil.CheckResponse(response, true))
                        {
                            GameData.actor.Notify("FITNESS_CHANGED");
                        }
                    });
            }
        });
    }

    /// <summary>
    /// Single-button alert with the BUTTON_011 label; callback runs only on OK.
    /// </summary>
    public static void ShowAlertTipWindow(string content, System.Action callback = null)
    {
        ShowAlertTipWindow(content, APIGame.LOC_TEXT("BUTTON_011"), callback);
    }

    public static void ShowAlertTipWindow(string content, string btnText, System.Action callback = null)
    {
        TipContent tip = TipContent.CreateAlertTip(content, btnText);
        SmallWindowView.Show(tip, (type) =>
            {
                if (type == AlertDialog.OK && callback != null)
                {
                    callback();
                }
            });
    }

    public static void ShowToDoWindow(string content, System.Action callback)
    {
        string btn2 = APIGame.LOC_TEXT_N("BUTTON_007");
        string btn1 = APIGame.LOC_TEXT_N("BUTTON_011");
        TipContent tip = TipContent.CreateTodoTip(content, btn1, btn2).SetTextStyle(UITextStyleType.UI_Normal_6C3218_34);
        SmallWindowView.Show(tip, (type) =>
            {
                if (type == AlertDialog.OK && callback != null)
                {
                    callback();
                }
            });
    }

    /// <summary>
    /// The labels are passed to CreateTodoTip in swapped order, so btn2 labels the OK button and
    /// runs callback2, while btn1 labels the Cancel button and runs callback1.
    /// </summary>
    public static void ShowToDoWindow(string content, string btn1, string btn2, System.Action callback1, System.Action callback2)
    {
        TipContent tip = TipContent.CreateTodoTip(content, btn2, btn1).SetTextStyle(UITextStyleType.UI_Normal_6C3218_34);
        SmallWindowView.Show(tip, (type) =>
            {
                if (type == AlertDialog.Cancel)
                {
                    if (callback1 != null)
                    {
                        callback1();
                    }
                }
                else if (type == AlertDialog.OK && callback2 != null)
                {
                    callback2();
                }
            });
    }

    public static void ShowToDoWindow(string content, System.Action callback, System.Action callback_cancel)
    {
        string btn2 = APIGame.LOC_TEXT_N("BUTTON_007");
        string btn1 = APIGame.LOC_TEXT_N("BUTTON_011");
        TipContent tip = TipContent.CreateTodoTip(content, btn1, btn2).SetTextStyle(UITextStyleType.UI_Normal_6C3218_34);
        SmallWindowView.Show(tip, (type) =>
            {
                if (type == AlertDialog.OK && callback != null)
                {
                    callback();
                }
                if (type == AlertDialog.Cancel && callback_cancel != null)
                {
                    callback_cancel();
                }
            });
    }

    public static void ShowToDoWindow(string title, string content, System.Action callback)
    {
        string btn2 = APIGame.LOC_TEXT_N("BUTTON_007");
        string btn1 = APIGame.LOC_TEXT_N("BUTTON_011");
        TipContent tip = TipContent.CreateTodoTip(title, content, btn1, btn2);        
        tip.SetTextStyle(UITextStyleType.UI_Normal_6C3218_33, UITextStyleType.UI_Normal_6C3218_61);
        tip.SetVLGroup(40, 20, TextAnchor.MiddleCenter);
        SmallWindowView.Show(tip, (type) =>
        {
            if (type == AlertDialog.OK && callback != null)
            {
                callback();
            }
        });
    }

    /// <summary>
    /// ShowEx returns a result object rather than a bare AlertDialog. The entered text is read from
    /// _subjoinParameter, and the as-cast yields null if that value is not a string.
    /// </summary>
    public static void ShowHaveInputToDoWindow(string title, string inputStr, System.Action<string> callback)
    {
        string btn2 = APIGame.LOC_TEXT_N("BUTTON_007");
        string btn1 = APIGame.LOC_TEXT_N("BUTTON_011");
        TipContent tip = TipContent.CreateInputTodoTip(title, inputStr, btn1, btn2);
        tip.SetTextStyle(UITextStyleType.UI_Normal_6C3218_33, UITextStyleType.UI_Normal_6C3218_61);
        tip.SetVLGroup(40, 20, TextAnchor.MiddleCenter);
        SmallWindowView.ShowEx(tip, (type) =>
        {
            if (type._alertDialog == AlertDialog.OK && callback != null)
            {
                callback(type._subjoinParameter as string);
            }
        });
    }

    //显示安卓原生的Toast
    public static void ShowNativeToast(string toastText)
    {
        // Android widgets must be created on the UI thread, so the native toast is built inside
        // runOnUiThread rather than on Unity's thread. This calls into the Android Java runtime
        // and needs a current activity.
        APIGame.currentActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
        {
            AndroidJavaObject oContext = APIGame.currentActivity.Call<AndroidJavaObject>("getApplicationContext");
            AndroidJavaClass Toast = new AndroidJavaClass("android.widget.Toast");
            AndroidJavaObject javaObject = Toast.CallStatic<AndroidJavaObject>(
               "makeText",
                oContext,
                toastText,
                Toast.GetStatic<int>("LENGTH_SHORT"));
            javaObject.Call("show");
        }));
    }

    /// <summary>
    /// When the channel disables the in-app help, the channel's web help page opens instead.
    /// Otherwise a positive sectionPublishId opens that FAQ section, and zero or a negative value
    /// opens the default help entry.
    /// </summary>
    public static void ShowHelpShift(int sectionPublishId = 0)
    {
        if (GameConfig.Channel.disabledHelpShift)
            Application.OpenURL(GameConfig.Channel.helpShiftWebUrl);
        else
        {
            if (sectionPublishId > 0)
                HelpshiftExampleScript.Instance.onShowFAQSectionClick(sectionPublishId);
            else
                HelpShiftUtil.Click();
        }
    }

    public static void ShowGuideScore()
    {

        // Nothing happens when the channel has no rating URL configured.
        if (!string.IsNullOrEmpty(GameConfig.Channel.guideScoreWebUrl))
        {
            Application.OpenURL(GameConfig.Channel.guideScoreWebUrl);
        }
    }

    public static void ResetAnimationTime(Animation animation, string name)
    {
        // A missing animation state or one already at time 0 is left alone; otherwise the named
        // state is rewound to 0.
        if (animation != null && animation[name] != null && animation[name].time > 0.0f)
        {
            animation[name].time = 0.0f;
        }
    }

    /// <summary>
    /// Truncates the text to fit within preLength, in font advance units, and appends "...". With
    /// each glyph advancing 10 and preLength 25, the running sum reaches 30 at index 2, so the text
    /// becomes the first two characters plus "...". Text that never exceeds the limit is left
    /// unchanged.
    /// </summary>
    public static void FixTextLength(Text text, int preLength)
    {   
        int advanceLength = 0;
        string fixText = text.text;
        Font f = text.font;
        // Glyphs must be requested in the font texture at this size and style first; otherwise
        // GetCharacterInfo may not find them, and their advance would count as zero.
        f.RequestCharactersInTexture(fixText, text.fontSize, text.fontStyle);
        CharacterInfo ci;
        ci = new CharacterInfo();

        char[] chars = fixText.ToCharArray();
        for (int i = 0; i < chars.Length; ++i)
        {
            var c = chars[i];
            f.GetCharacterInfo(c, out ci, text.fontSize);
            advanceLength += ci.advance;
            if (advanceLength > preLength)
            {
                text.text = fixText.Substring(0, i) + "...";
                break;
            }
        }     
    }

    /// <summary>
    /// Resets the scroll position by writing 0 into the private instance field m_scrollY through
    /// reflection. This depends on TableView keeping a field with exactly that name: if it is
    /// absent, GetField returns null and the SetValue call throws.
    /// </summary>
    public static void SetTabelViewScrollY(TableView _tableView)
    {
        var tableType = _tableView.GetType();
        var field = tableType.GetField("m_scrollY", BindingFlags.NonPublic | BindingFlags.Instance);
        field.SetValue(_tableView, 0);
    }

    /// <summary>
    /// For the isBraleza channel this returns without changes. Otherwise the flag is only ever
    /// switched on here, never cleared.
    /// </summary>
    public static void SetFixFontSize(UIText text)
    {
        if (GameConfig.Channel.isBraleza)
        {
            return;
        }
        if (APIGame.languageManager.ShouldFixFontSize())
        {
            text.fontSizeFix = true;
        }
    }

    /// <summary>
    /// Like SetFixFontSize, this only switches fixChinese on when the language manager asks for it,
    /// and never turns it off.
    /// </summary>
    public static void SetFixChinese(UIText text)
    {
        if (APIGame.languageManager.ShouldFixChinese())
        {
            text.fixChinese = true;
        }
    }
}
