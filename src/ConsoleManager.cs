using UnityEngine;

/// <summary>
/// The in-game console: keeps the last lines that DCon, LCon, NCon and DevCon wrote. While it is
/// open, the back key closes it instead of going to the game (GameMain.Update asks HasToExit).
/// </summary>
public class ConsoleManager : ManagerBase<ConsoleManager>
{
	private const int MaxLines = 500;

	private ConsoleBuffer<string> lines = new ConsoleBuffer<string>(MaxLines);
	private bool opened;

	public ConsoleBuffer<string> Lines
	{
		get { return lines; }
	}

	public void Open()
	{
		opened = true;
	}

	public void Close()
	{
		opened = false;
	}

	public bool HasToExit()
	{
		return opened && Input.GetKeyDown(KeyCode.Escape);
	}

	/// <summary>
	/// Formats the line (a format without arguments is taken as it is), tags it with the log it
	/// came from and keeps it.
	/// </summary>
	public string Write(string tag, string format, object[] args)
	{
		string line = "[" + tag + "] " + (args == null || args.Length == 0 ? format : string.Format(format, args));
		lines.Add(line);
		return line;
	}
}
