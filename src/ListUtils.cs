using System.Collections.Generic;

public static class ListUtils
{
    public static bool Contains<T>(IEnumerable<T> list, T item)
    {
        return System.Linq.Enumerable.Contains(list, item);
    }

    public static T RandomItem<T>(IList<T> list)
    {
        return list[UnityEngine.Random.Range(0, list.Count)];
    }

    /// <summary>
    /// Puts the items in a random order, in place.
    /// </summary>
    public static void Shuffle<T>(this IList<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--) {
            int j = UnityEngine.Random.Range(0, i + 1);
            T item = list[i];
            list[i] = list[j];
            list[j] = item;
        }
    }
}
