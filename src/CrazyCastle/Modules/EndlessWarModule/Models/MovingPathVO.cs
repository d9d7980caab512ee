/*
 * Holds a path of coordinates and the waypoint type used to walk it.
 */
using System.Collections.Generic;

//目标移动路线信息
public class MovingPathVO
{
    public MovingPathVO() { }
    public WayPointType roleWalkType { get; set; } //角色的寻路路线类型，walk或doorway
    public List<ICoord> path { get; set; }
}
