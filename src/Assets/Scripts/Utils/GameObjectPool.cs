using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Copies of template objects kept for reuse: GetObject hands out a free copy (or makes one), ClearObject
/// frees and hides all copies of a template.
/// </summary>
public static class GameObjectPool
{
    private static readonly Dictionary<GameObject, List<PoolItem>> _pools = new Dictionary<GameObject, List<PoolItem>>();

    /// <summary>
    /// A free copy of template, active and marked in use; a new copy (beside the template) when none is free.
    /// Null for a missing or destroyed template.
    /// </summary>
    public static PoolItem GetObject(GameObject template)
    {
        if (template == null)
        {
            return null;
        }
        List<PoolItem> items;
        if (!_pools.TryGetValue(template, out items))
        {
            ForgetDestroyedTemplates();
            items = new List<PoolItem>();
            _pools[template] = items;
        }
        items.RemoveAll(item => item.obj == null);
        foreach (PoolItem item in items)
        {
            if (!item.isUse)
            {
                item.isUse = true;
                item.obj.SetActive(true);
                return item;
            }
        }
        GameObject copy = Object.Instantiate(template, template.transform.parent, false);
        copy.SetActive(true);
        PoolItem created = new PoolItem(true, copy);
        items.Add(created);
        return created;
    }

    /// <summary>
    /// Frees and hides every copy of template.
    /// </summary>
    public static void ClearObject(GameObject template)
    {
        List<PoolItem> items;
        if (template == null || !_pools.TryGetValue(template, out items))
        {
            return;
        }
        items.RemoveAll(item => item.obj == null);
        foreach (PoolItem item in items)
        {
            item.Destory();
        }
    }

    private static void ForgetDestroyedTemplates()
    {
        List<GameObject> destroyed = new List<GameObject>();
        foreach (GameObject template in _pools.Keys)
        {
            if (template == null)
            {
                destroyed.Add(template);
            }
        }
        foreach (GameObject template in destroyed)
        {
            _pools.Remove(template);
        }
    }
}
