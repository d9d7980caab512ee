/// <summary>
/// Buff whose behaviour comes entirely from BuffProcess, keyed by its code.
/// </summary>
public class TspBuffMoveChange : BuffProcess
{
	public TspBuffMoveChange ()
	{
		buffCode = "TspBuffMoveChange";
	}
}
