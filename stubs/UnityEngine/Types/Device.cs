// Stand-in for UnityEngine's Screen, Input, KeyCode, SystemInfo and QualitySettings: device values that the host
// can set (the screen defaults to 1280x720) and a key state that the host drives; there is no real device.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Screen
    {
        // Settable by the host; SetResolution changes them too.
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
    }

    public static class Input
    {
        static readonly Dictionary<KeyCode, int> pressedInFrame = new Dictionary<KeyCode, int>();

        // The host presses a key between frames: GetKeyDown answers true for it during the next frame.
        public static void PressKey(KeyCode key)
        {
            pressedInFrame[key] = Time.frameCount + 1;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            int frame;
            return pressedInFrame.TryGetValue(key, out frame) && frame == Time.frameCount;
        }
    }

    public enum DeviceType
    {
        Unknown = 0,
        Handheld = 1,
        Console = 2,
        Desktop = 3,
    }

    public static class SystemInfo
    {
        public static string operatingSystem { get; set; } = System.Runtime.InteropServices.RuntimeInformation.OSDescription;
        public static DeviceType deviceType { get; set; } = DeviceType.Desktop;

        // A stable id made from the machine name, in hex like the engine's.
        public static string deviceUniqueIdentifier { get; set; } =
            Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant();
    }

    public static class QualitySettings
    {
        static int level;

        public static void SetQualityLevel(int index)
        {
            level = index;
        }
    }
}
