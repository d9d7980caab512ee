using UnityEngine;
using ProtoBuf;
using UnityEngine.Scripting;

/// <summary>
/// Free stamina grant that is valid between beginTime and endTime. Both times are stored as int
/// values.
/// </summary>
public class FreeFitness : CModel
{
	public FreeFitness ()
	{
	}

    public int sn { get; set; }
    /// <summary>
    /// 有效起始时间
    /// </summary>
    public int beginTime { get; set; }
    /// <summary>
    /// 有效结束时间
    /// </summary>
    public int endTime { get; set; }
    /// <summary>
    /// 体力
    /// </summary>
    public int fitness { get; set; }
}
