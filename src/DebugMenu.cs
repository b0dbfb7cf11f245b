using System;
using System.Collections.Generic;

/// <summary>
/// Values that can be tuned from a debug menu while developing, each with its range and a
/// callback for changes.
/// </summary>
public static class DebugMenu
{
    class IntegerEntry
    {
        public string group;
        public int value;
        public int min;
        public int max;
        public Action<string, int> onChange;
    }

    private static readonly Dictionary<string, IntegerEntry> integers = new Dictionary<string, IntegerEntry>();

    public static void AddInteger(string name, string group, int value, int min, int max, Action<string, int> onChange)
    {
        integers[name] = new IntegerEntry { group = group, value = value, min = min, max = max, onChange = onChange };
    }

    public static void RemoveInteger(string name)
    {
        integers.Remove(name);
    }
}
