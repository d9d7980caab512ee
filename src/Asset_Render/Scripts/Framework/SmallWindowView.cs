/*
 * Carries a dialog result to callbacks: the pressed button, plus an extra value such as the typed
 * input text.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>  
/// 返回类型AlertDialog表示点击的按钮，_subjoinParameter为附加的值  
/// </summary>  
public class AlertDialogData
{
    //点击的按钮  
    public AlertDialog _alertDialog;
    //带输入框的值  
    public object _subjoinParameter;
    public AlertDialogData()
    { }
}
