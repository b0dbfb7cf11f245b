using System.Collections.Generic;

namespace VoxelUtilities
{
    /// <summary>
    /// Picks one of its items at random, each with a chance in proportion to its weight. Adding an
    /// item again adds to its weight; items of no or negative weight are never picked.
    /// </summary>
    public class WeightedSelector<T>
    {
        private readonly List<T> items = new List<T>();
        private readonly List<float> weights = new List<float>();

        public WeightedSelector()
        {
        }

        /// <summary>
        /// A copy of source without the items in ignore.
        /// </summary>
        public WeightedSelector(WeightedSelector<T> source, HashSet<T> ignore)
        {
            for (int i = 0; i < source.items.Count; i++) {
                if (!ignore.Contains(source.items[i])) {
                    Add(source.items[i], source.weights[i]);
                }
            }
        }

        public void Add(T item, float weight)
        {
            int i = items.IndexOf(item);
            if (i < 0) {
                items.Add(item);
                weights.Add(weight);
            } else {
                weights[i] += weight;
            }
        }

        public void Remove(T item)
        {
            int i = items.IndexOf(item);
            if (i >= 0) {
                items.RemoveAt(i);
                weights.RemoveAt(i);
            }
        }

        /// <summary>
        /// Whether any item can be picked.
        /// </summary>
        public bool Any()
        {
            return weights.Exists(w => w > 0);
        }

        public IEnumerable<T> Values()
        {
            return items;
        }

        /// <summary>
        /// A weighted random item, or default(T) when none can be picked.
        /// </summary>
        public T Select()
        {
            float total = 0;
            foreach (float w in weights) {
                if (w > 0) {
                    total += w;
                }
            }
            float roll = UnityEngine.Random.value * total;
            T picked = default(T);
            for (int i = 0; i < items.Count; i++) {
                if (weights[i] <= 0) {
                    continue;
                }
                picked = items[i];
                roll -= weights[i];
                if (roll < 0) {
                    break;
                }
            }
            return picked;
        }
    }
}
