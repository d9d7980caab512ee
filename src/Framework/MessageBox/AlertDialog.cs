/// <summary>
/// The button a message box (SmallWindowView) was closed with; YES is OK and Cancel is CANCEL.
/// </summary>
public enum AlertDialog
{
    OK,
    CANCEL,
    HELP,
    YES = OK,
    Cancel = CANCEL
}
