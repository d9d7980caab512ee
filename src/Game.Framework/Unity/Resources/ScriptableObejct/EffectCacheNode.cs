/*
 * A plain record that pairs an instance id with two sorting-order values.
 */
using UnityEngine;

public class EffectCacheNode
{
    public int instanceId;

    public int sortingOrder;

    public int baseViewSortingOrder;
}
