
/// <summary>
/// Server task entry holding an id and awards; its description and progress template are read from
/// the task definition found by that id.
/// </summary>
[JsonFx.Json.JsonOptIn]
public class TaskVO
{
	public TaskVO() {}

	public int id {
		get;
		set;
	}

	public AwardGroupVO awards {
		get;
		set;
	}

	public Task task { 
		get {
			return DataHelper.GetTask (id);
		}
	}

	public string description {
		get {
			return task.description;
		}
	}

	public string progressTemplate {
		get {
			return task.progressTemplate;
		}
	}
}
