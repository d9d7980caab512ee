/*
 * A per-actor goods record holding the last refresh time and a list of ActorGoodsDetailVO entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActorGoodsRecordVO : Model
{
    public long actorId { get; set; }
    public long lastRefreshTime { get; set; }
    public List<ActorGoodsDetailVO> details { get; set; }
}
