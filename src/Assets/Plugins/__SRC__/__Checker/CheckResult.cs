/*
 * Carries a pass/fail outcome with a message and combines outcomes with +, so the first failure's
 * message survives; AllSuccess reports whether every result in a collection passed, which is true
 * for an empty collection.
 */
using System.Collections.Generic;

public struct CheckResult
{
    public static CheckResult SUCCESS = new CheckResult{_success = true};

    private bool _success;
    public bool success
    {
        get { return _success; }
    }

    private string _message;
    public string message
    {
        get { return _message; }
    }

    public CheckResult(bool success = false, string message=null)
    {
        this._success = success;
        this._message = message;
    }

    public static CheckResult FAIL(string message)
    {
        return new CheckResult{_success = false, _message = message};
    }

    /// <summary>
    /// Runs on a by-value copy of the left operand, so a + b leaves both variables unchanged.
    /// Example: SUCCESS + FAIL("x") gives false with "x", while FAIL("a") + FAIL("b") keeps "a".
    /// </summary>
    private CheckResult Merge(CheckResult other)
    {
        _message = !_success ? _message : other._message;
        _success = _success && other._success;
        return this;
    }

    public static CheckResult operator +(CheckResult a, CheckResult b)
    {
        return a.Merge(b);
    }

    public static bool AllSuccess(ICollection<CheckResult> values)
    {
        foreach (var checkResult in values)
        {
            if (!checkResult.success)
            {
                return false;
            }
        }

        return true;
    }

    public override string ToString()
    {
        return message == null ? string.Format("{0}  (<NULL>)", _success) : string.Format("{0}  ({1})", _success, message);
    }
}
