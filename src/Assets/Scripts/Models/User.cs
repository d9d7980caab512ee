/// <summary>
/// Player record whose ChangeName sets name first and then calls Notify with NAME_CHANGED and null,
/// so listeners already see the new name.
/// </summary>
public class User : Model
{
	public const string NAME_CHANGED = "NAME_CHANGED";

	public int id;
	public string name;

	public void ChangeName(string newName)
	{
		name = newName;
		Notify (NAME_CHANGED, null);
	}
}
