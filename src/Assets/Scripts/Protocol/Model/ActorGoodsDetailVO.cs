/*
 * A goods entry pairing a goods id with its config, reward and status, held as public fields.
 */
using UnityEngine;

public class ActorGoodsDetailVO : Model
{
    public int goodsId;
    public GoodsConfigVO config;
    public Acquisition reward;
    public int status;
}
