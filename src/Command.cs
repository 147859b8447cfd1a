/*
 * Declares console command results, command categories, connection states and a timestamped
 * console message; System is imported for DateTime.
 */
using System;

public enum ConsoleCommandResult
{
    SyntexError,
    Succeed,
    InvalidParams,
    ProposedConditions,
}

public enum CommandCategory
{
    Hacks,
    System,
    Analysis,
    Shortcuts,
    Misc
}

public enum ConnectionState
{
    Offline,
    Connected,
    Connecting,
}

public struct ConsoleMessage
{
    public DateTime time;
    public string message;
}
