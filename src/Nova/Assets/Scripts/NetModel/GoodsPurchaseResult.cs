
/// <summary>
/// Purchase reply: a result code and the resulting goods record.
/// </summary>
public class GoodsPurchaseResult : Model
{
	public GoodsPurchaseResult()
	{
	}

	public int code { get; set; }

	public ActorGoodsRecordVO goods { get; set; }

}
