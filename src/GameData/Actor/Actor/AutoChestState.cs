/// <summary>
/// Holds a session and a raw JSON state string. autoChessStatusVO decodes that string on first read
/// and caches the result, or returns whatever was set first. Once a non-null value is cached, later
/// changes to state are not seen.
/// </summary>
public class AutoChestState
{
    public string session { get; set; }

    public string state { get; set; }

    private AutoChessStatusVO _autoChessStatusVO;
    public AutoChessStatusVO autoChessStatusVO
    {
        get
        {
            if (_autoChessStatusVO == null)
            {
                _autoChessStatusVO = JSON.Decode<AutoChessStatusVO>(state);
            }
            return _autoChessStatusVO;
        }
        set
        {
            _autoChessStatusVO = value;
        }
    }
}
