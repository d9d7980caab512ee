/// <summary>
/// Currency record; resource resolves resourceCode through DataHelper on each read.
/// </summary>
public class Currency: CModel
{
	public int id {
		get; set;
	}

	public string name {
		get; set;
	}

	public string resourceCode {
		get; set;
	}

	public Resource resource {
		get {
			return DataHelper.GetResource (resourceCode);
		}
	}
}
