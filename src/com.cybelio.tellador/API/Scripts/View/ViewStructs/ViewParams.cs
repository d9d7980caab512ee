/*
 * Serializable settings for a view: its type, its container, its active time and optional enter
 * and exit tweens.
 */
using System;
using UTween;
using UnityEngine;

[Serializable]
public struct ViewParams
{
    [SerializeField]
    public ViewType viewType;
    [SerializeField]
    public ViewContainerType viewContainerType;
    public int activeTime;
    public ITweenAction enterAction;
    public ITweenAction exitAction;

    //**init构造函数
    public ViewParams(ViewType viewType, int depth) 
    {
        // The depth argument is not stored; the container is always FRONTUICANVAS and both tweens
        // start null.
        this.viewType = viewType;
        this.activeTime = 0;
        enterAction = null;
        exitAction = null;
        viewContainerType = ViewContainerType.FRONTUICANVAS;
    }

}
