using System.Collections.Generic;

/// <summary>
/// 事件处理器
/// 这里可以改，不一定是一个参数的， 改成泛型里面的也行
/// 现在只用到一个参数的。 
/// 预计使用方式  消息号枚举，事件触发参数
/// EventManager<ProtrolEnum,LitJson.JsonData>
/// </summary>
public class EventManager<T1, T2> : SingleBase
{
    //定义一个成员，使用泛型字典--通过key-value
    private Dictionary<T1, List<System.Action<T2>>> _eventDic;

    //构造函数
    public EventManager()
    {
        _eventDic = new Dictionary<T1, List<System.Action<T2>>>();
    }

    /// <summary>
    /// 注册事件。
    /// </summary>
    /// <param name="key">事件名称</param>
    /// <param name="action">事件方法。是参数是T2类型</param>
    public void Register(T1 key, System.Action<T2> action)
    {
        // Duplicates are kept. An action registered twice runs twice per dispatch.
        List<System.Action<T2>> value;
        //根据key找数据，有的话返回true,value就有值了。没有找到value为null
        if (_eventDic.TryGetValue(key, out value))
        {
            //value有数据
            value.Add(action);
        }
        else
        {
            //根据key，value添加数据
            _eventDic.Add(key, new List<System.Action<T2>> { action });
        }
    }

    /// <summary>
    /// 取消事件。
    /// </summary>
    /// <param name="key">事件名称。</param>
    public void UnRegister(T1 key)
    {
        // Drops every handler for the key, not just one.
        _eventDic.Remove(key);
    }

    /// <summary>
    /// 取消事件。
    /// </summary>
    /// <param name="key">事件名称。</param>
    /// <param name="action">具体事件方法</param>
    public void UnRegister(T1 key, System.Action<T2> action)
    {
        List<System.Action<T2>> value;//存储具体事件方法
        if (_eventDic.TryGetValue(key, out value))
        {
            // Removes only the first matching entry. An emptied list stays in the dictionary.
            value.Remove(action);
        }
    }

    /// <summary>
    /// 派发事件
    /// </summary>
    /// <param name="key">事件名称。</param>
    /// <param name="obj">参数</param>
    public void Dispatcher(T1 key, T2 obj = default(T2))
    {
        List<System.Action<T2>> list;

        //找具体方法集合
        if (_eventDic.TryGetValue(key, out list))
        {
            // The list is copied so handlers can register or unregister during dispatch without
            // changing this loop.
            list = new List<System.Action<T2>>(list);
            //遍历调用具体方法，传入参数
            for (int i = 0; i < list.Count; i++)
            {
                // Register accepts null, so null entries are skipped here.
                if (list[i] != null)
                {
                    list[i](obj);
                }
            }
        }
    }
}
