/*
 * Records which view names sit at each integer depth and mirrors them into a flat list of
 * "depth==>name" strings for inspection. AddLayer and RemoveLayer each rebuild that list from
 * _depthDic after their change.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class DepthManager : SingleBase
{
    //调试查看用
    public List<string> list = new List<string>();
    public Dictionary<int, List<string>> _depthDic = new Dictionary<int, List<string>>();

    public void AddLayer(int depth, string viewName)
    {
        if (!_depthDic.ContainsKey(depth))
        {
            List<string> layer = new List<string>();
            _depthDic.Add(depth, layer);
        }

        // Duplicates are allowed: a name added twice at one depth appears twice, and RemoveLayer
        // takes out one occurrence at a time.
        _depthDic[depth].Add(viewName);
        resetDepth();
    }

    public void RemoveLayer(int depth, string viewName)
    {
        // An emptied depth keeps its key with an empty list.
        if (_depthDic.ContainsKey(depth) && _depthDic[depth].Contains(viewName))
        {
            _depthDic[depth].Remove(viewName);
        }
        resetDepth();
    }

    public void resetDepth()
    {
        list.Clear();
        foreach (var item in _depthDic)
        {
            foreach (var item2 in item.Value)
            {
                list.Add(item.Key + "==>" + item2);
            }
        }
    }

    public void sort()
    {
        
    }
}
