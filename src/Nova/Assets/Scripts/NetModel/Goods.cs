
/// <summary>
/// Goods entry with an id, a required level and a goods code.
/// </summary>
public class Goods : CModel
{
	public Goods()
	{
	}

	public int id { get; set; }

	public int requiredLevel { get; set; }

	public string goodsCode { get; set; }
}
