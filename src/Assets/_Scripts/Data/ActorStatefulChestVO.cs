/*
 * A stateful chest whose steps, keyed by int, record the initial and final mercenary pairs and the
 * action time.
 */
using System;
using System.Collections.Generic;


public class ActorStatefulChestStepVO
{
    public int stepSn;

    public List<IdValue<int, int>> initialMercenaries;

    public List<IdValue<int, int>> finalMercenaries;

    public Int64 actionTime;
}


public class ActorStatefulChestVO : ActorChest
{
    public IntJsonMap<ActorStatefulChestStepVO> steps { get; set; }
}
