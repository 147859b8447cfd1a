// Stand-in for the Lunar Mobile Console plugin (LunarConsolePlugin.LunarConsole): there is no on-device console;
// registered actions are never offered.
using System;

namespace LunarConsolePlugin
{
    public static class LunarConsole
    {
        public static void RegisterAction(string name, Action action)
        {
        }
    }
}
