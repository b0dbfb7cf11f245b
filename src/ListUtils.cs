using System.Collections.Generic;

public static class ListUtils
{
    public static bool Contains<T>(IEnumerable<T> list, T item)
    {
        return System.Linq.Enumerable.Contains(list, item);
    }

    public static T RandomItem<T>(this IList<T> list)
    {
        return list[UnityEngine.Random.Range(0, list.Count)];
    }

    /// <summary>
    /// The item at index, or at the nearest end when index is outside the list.
    /// </summary>
    public static T GetClamped<T>(this IList<T> list, int index)
    {
        return list[UnityEngine.Mathf.Clamp(index, 0, list.Count - 1)];
    }

    public static int CountSize<T>(this IEnumerable<T> list)
    {
        return System.Linq.Enumerable.Count(list);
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

    /// <summary>
    /// True when both hold the same items, each as many times, in any order.
    /// </summary>
    public static bool ScrambledEquals<T>(this IEnumerable<T> list1, IEnumerable<T> list2)
    {
        Dictionary<T, int> counts = new Dictionary<T, int>();
        foreach (T item in list1) {
            int n;
            counts.TryGetValue(item, out n);
            counts[item] = n + 1;
        }
        foreach (T item in list2) {
            int n;
            if (!counts.TryGetValue(item, out n) || n == 0) {
                return false;
            }
            counts[item] = n - 1;
        }
        foreach (int n in counts.Values) {
            if (n != 0) {
                return false;
            }
        }
        return true;
    }

    public static int IndexOf<T>(IList<T> list, T item)
    {
        return list.IndexOf(item);
    }

    /// <summary>
    /// A new list of the items in a random order.
    /// </summary>
    public static List<T> ToShuffledList<T>(this IEnumerable<T> items)
    {
        List<T> list = new List<T>(items);
        list.Shuffle();
        return list;
    }

    public static List<T> ToList<T>(IEnumerable<T> items)
    {
        return new List<T>(items);
    }

    /// <summary>
    /// A random item other than the one given (any item when it is the only one).
    /// </summary>
    public static T RandomItemNot<T>(this List<T> list, T not)
    {
        List<T> others = list.FindAll(item => !EqualityComparer<T>.Default.Equals(item, not));
        return others.Count > 0 ? others.RandomItem() : list.RandomItem();
    }

    /// <summary>
    /// The item at the index wrapped around the list, negative indices too.
    /// </summary>
    public static T GetWrapped<T>(this IList<T> list, int index)
    {
        return list[((index % list.Count) + list.Count) % list.Count];
    }
}
