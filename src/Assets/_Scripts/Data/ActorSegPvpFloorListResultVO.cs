/*
 * Holds a floor list result: the floors, the player's state and the chest.
 */
using System.Collections.Generic;


public class ActorSegPvpFloorListResultVO
{
    public List<SegPvpFloorVO> floors { get; set; }

    public ActorSegPvpStateVO actorState { get; set; }
    
    public ActorChest chest { get; set; }
}
