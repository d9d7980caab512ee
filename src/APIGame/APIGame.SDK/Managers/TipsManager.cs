using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 提示管理器: opens the tips (views derived from TipsView, placed beside the object that asked for them)
/// through the view system, and closes them again.
/// </summary>
public class TipsManager
{
    /// <summary>
    /// 提示数据: what the tip view gets as its data.
    /// </summary>
    public class TipsData
    {
        /// <summary>
        /// 触发提示的对象, the tip is placed beside it
        /// </summary>
        public GameObject trigger;

        /// <summary>
        /// 提示内容
        /// </summary>
        public object data;

        /// <summary>
        /// 显示在上下(VERTICAL)还是左右(HORIZONTAL)
        /// </summary>
        public TipsDirection direction;
    }

    //打开着的提示: how to close each, by its view type
    private readonly Dictionary<Type, Action> _openTips = new Dictionary<Type, Action>();

    /// <summary>
    /// 显示提示
    /// </summary>
    public void ShowTips<T>(TipsData data) where T : TipsView
    {
        _openTips[typeof(T)] = RemoveTips<T>;
        APIGame.viewManager.ShowView<T>(data);
    }

    /// <summary>
    /// 关闭一种提示
    /// </summary>
    public void RemoveTips<T>() where T : TipsView
    {
        if (_openTips.Remove(typeof(T)))
        {
            APIGame.viewManager.RemoveView<T>();
        }
    }

    /// <summary>
    /// 关闭所有提示
    /// </summary>
    public void RemoveTips()
    {
        List<Action> removes = new List<Action>(_openTips.Values);
        foreach (Action remove in removes)
        {
            remove();
        }
    }

    /// <summary>
    /// 关闭按下时显示的提示 (TipsClickView)
    /// </summary>
    public void RemoveClickTips()
    {
        RemoveTips<TipsClickView>();
    }
}
