/// <summary>
/// The words of a message box that asks the player something: which buttons it offers, which one
/// the player chose, and the handler that is told the choice.
/// </summary>
public static class NotifyDialog
{
	public enum MessageBoxType
	{
		OK,
		OKCancel,
		YesNo,
	}

	public enum MessageResult
	{
		OK,
		Cancel,
		Yes,
		No,
	}

	public delegate void OnNotifyMessageDialogDelegate(MessageResult result);
}
