/*
 * Guide combat entry carrying an id plus data and report strings.
 */
using UnityEngine;
using ProtoBuf;
using UnityEngine.Scripting;

public class GuideCombat : CModel
{
	public GuideCombat ()
	{
	}

	public int id { get; set; }

	public string data { get; set; }

	public string report { get; set; }
}
