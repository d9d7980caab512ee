/*
 * Site map model. Grid size, tile data and trap data are plain properties. The block, attackerBase
 * and defenderBase lists arrive as JSON strings through SetValueForKey and are decoded into typed
 * lists, while every other key goes to the CModel default. The resource is found by resourceCode
 * each time it is read.
 */
using System.Collections.Generic;
using Vector2 = UnityEngine.Vector2;

[JsonFx.Json.JsonOptIn]
[JsonFx.Json.JsonName("data", Ignore = true)]
public class SiteMap : CModel
{
	public SiteMap() {}
	public int id { get; set; }
	public string name { get; set; }
	public int width { get; set; }
	public int height { get; set; }
	public string data { get; set; }
	public string trapData { get; set; }
	public List<Vector2> attackerBase { get; set; }
	public List<Vector2> defenderBase { get; set; }
	public List<SiteBarrier> block { get; set; }
	public string resourceCode { get; set; }

	public Resource resource {
		get { return DataHelper.GetResource( resourceCode ); }
	}

	public override void SetValueForKey(string key, object val)
	{
		// Each of these three keys is decoded only when the value is a non-empty string; an empty
		// or non-string value leaves the list as it was, possibly null.
		if (key == "block") {
			string basesInJson = val as string;
			if (!string.IsNullOrEmpty(basesInJson)) {
				block = JSON.Decode<List<SiteBarrier>> (basesInJson);
			}
		} else if (key == "attackerBase") {
			string basesInJson = val as string;
			if (!string.IsNullOrEmpty(basesInJson)) {
				attackerBase = JSON.Decode<List<Vector2>> (basesInJson);
			}
		} else if (key == "defenderBase") {
			string basesInJson = val as string;
			if (!string.IsNullOrEmpty(basesInJson)) {
				defenderBase = JSON.Decode<List<Vector2>> (basesInJson);
			}
		} else {
			base.SetValueForKey (key, val);
		}
	}
}
