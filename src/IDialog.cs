/// <summary>
/// Something said in the town that stays on screen until closed (a speech bubble).
/// </summary>
public interface IDialog
{
	bool IsOpen { get; }

	void Close();
}
