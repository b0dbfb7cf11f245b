using System.Collections;
using System.Collections.Generic;

namespace VoxelCollections
{
    /// <summary>
    /// A bag of items drawn at random without putting them back, so an item added n times comes n
    /// times in every round of as many draws as the bag holds. Once every item has been drawn the
    /// bag is full again. An empty bag gives default(T).
    /// </summary>
    public class ShuffleBagCollection<T> : IEnumerable<T>
    {
        private readonly List<T> items = new List<T>();

        /// <summary>
        /// items[0 .. undrawn) are still in the bag this round.
        /// </summary>
        private int undrawn;

        public void Add(T item)
        {
            Add(item, 1);
        }

        public void Add(T item, int copies)
        {
            for (int i = 0; i < copies; i++) {
                items.Insert(undrawn, item);
                undrawn++;
            }
        }

        public T Next()
        {
            if (items.Count == 0) {
                return default(T);
            }
            if (undrawn == 0) {
                undrawn = items.Count;
            }
            int i = UnityEngine.Random.Range(0, undrawn);
            T item = items[i];
            undrawn--;
            items[i] = items[undrawn];
            items[undrawn] = item;
            return item;
        }

        public IEnumerator<T> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
