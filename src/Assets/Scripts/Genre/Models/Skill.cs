/*
 * Skill definition model. Its parameters arrive as a JSON string through SetValueForKey and are
 * decoded into an fsData tree. The description getter fills the stored template from that tree's
 * dictionary on every read. The resource is looked up by resourceCode on each access rather than
 * being kept.
 */
using FullSerializer;

[JsonFx.Json.JsonOptIn]
[JsonFx.Json.JsonName("parameters", Ignore = true)]
public class Skill : CModel
{
	public Skill() {}

	public int id {
		get;
		set;
	}

	public int type {
		get;
		set;
	}

	public string name {
		get;
		set;
	}

	public fsData parameters {
		get;
		set;
	}

	public string resourceCode {
		get;
		set;
	}

	public string mark {
		get;
		set;
	}

	public int apCost { // ap消耗
		get;
		set;
	}

	public int effects {
		get;
		set;
	}

    private string _description;
	public string description { // 描述
		get { 
			// When parameters is null, for example because the raw value was empty, the template
			// text is returned unformatted.
			if (parameters != null) {
				return StringUtils.fmt (_description, parameters.AsDictionary);
			} else {
				return _description;
			}
		}
		set {
			_description = value;
		}
	}

	public Resource resource {
		get { return DataHelper.GetResource (resourceCode); }
	}

	public override void SetValueForKey(string key, object val)
	{
		if (key == "parameters") {
			// A value that is not a string, or is an empty string, sets parameters to null rather
			// than keeping an earlier value.
			string paramInStr = val as string;
			parameters = !string.IsNullOrEmpty (paramInStr)
				? JSON.Decode (paramInStr)
				: null;
		} else {
			base.SetValueForKey (key, val);
		}
	}
}
