using UnityEngine;
using UnityEngine.UI;

///<summary>
/// 弹出类界面集合：此类包含所有弹出框的类（所有弹出类界面全屏覆盖）
///  MODAL_DIALOG_SMALL
///  MODAL_DIALOG_MIDDLE
///  MODAL_DIALOG_BIG
///  MODAL_DIALOG_FULL
///
/// 弹窗界面原则：弹窗界面只用与获得和失去焦点，它不应该去维护各自的生命周期
///
/// 弹窗界面退出的几种方式
/// 1、按关闭按钮退出
/// 2、物理返回键
/// 3、点击蒙板
/// 4、游戏过程中
///
///</summary>
public class SmallDialog : Dialog
{
    public override void Init()
    {
        base.Init();
        // Runs after base.Init, so it replaces the MODAL_DIALOG_FULL type set by Dialog.
        viewParams.viewType = ViewType.MODAL_DIALOG_SMALL;
    }
}
