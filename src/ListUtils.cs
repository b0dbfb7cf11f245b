using System.Collections.Generic;

public static class ListUtils
{
    public static bool Contains<T>(IEnumerable<T> list, T item)
    {
        return System.Linq.Enumerable.Contains(list, item);
    }
}
