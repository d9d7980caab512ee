/// <summary>
/// The store SDK of the Amazon Appstore: reached through the native bridge as Alipay is, under its own name and product list.
/// </summary>
public class AmazonStore : Alipay
{
    protected override string SDK_NAME { get { return "Amazon"; } }

    protected override string PRODUCT_LIST_NAME { get { return "amazon"; } }
}
