using System.Text;

/// <summary>
/// Raw outcome of an HTTP request: ok only for a completed request answered with status 200.
/// </summary>
public class ResponseResult
{
    public bool ok { get; set; }

    public int statusCode { get; set; }

    public string errorMessage { get; set; }

    public byte[] data { get; set; }

    public string dataAsText
    {
        get { return data == null ? null : Encoding.UTF8.GetString(data); }
    }

    public override string ToString()
    {
        return string.Format("[ResponseResult ok={0} statusCode={1} errorMessage={2} data={3}]", ok, statusCode, errorMessage, dataAsText);
    }
}
