using System;
using System.Collections.Generic;
using System.Linq;

namespace GARVAZA.Shared.Extensions
{
    public static class ListExtensions
    {
        public static T? RandomElement<T>(this IEnumerable<T> sequence, Random rnd)
        {
            ArgumentNullException.ThrowIfNull(rnd);
            // The sequence is materialized once, so lazy inputs are enumerated only a single time.
            var collection = sequence.ToList();

            if (collection.Count == 0)
            {
                return default;
            }

            return collection.Count == 1 ? collection.First() : collection[rnd.Next(0, collection.Count)];
        }

        /// <summary>
        /// Takes a list of items and a function which selects a weight (an integer) from each item.
        /// Then it selects a random item from the list using these weights. The higher the weight of an item
        /// the higher the chance it will be selected.
        /// </summary>
        /// <param name="sequence">A list of items from which you want to select a random item.</param>
        /// <param name="rnd">The random class instance to use for selecting a random item</param>
        /// <param name="weightSelector">A function which defines how to extract an numeric weight value from each item.</param>
        /// <returns>A random item from the list. Returns default if the given list is empty.</returns>
        /// <exception cref="ArgumentNullException"></exception>
        public static T? RandomElementByWeight<T>(this IEnumerable<T> sequence, Random rnd, Func<T, int> weightSelector)
        {
            ArgumentNullException.ThrowIfNull(rnd);
            var itemsList = sequence.ToList();
            if (itemsList.Count == 0) return default;

            var weightedNumbersList = new List<int>();

            var weightedEntry = 0;
            // Each item's index is added Weight times, e.g. weights 1 and 3 give [0,1,1,1], so
            // item 1 wins 3 of 4 draws. Zero or negative weights add nothing and can never be
            // picked.
            foreach (var weightedItem in itemsList.Select(weightedItem => new
            {
                Item = weightedItem,
                Weight = weightSelector(weightedItem)
            }))
            {
                for (var i = 0; i < weightedItem.Weight; i++)
                {
                    weightedNumbersList.Add(weightedEntry);
                }

                weightedEntry++;
            }

            // If every weight is zero or negative the list is empty, RandomElement returns 0, and
            // the first item is returned.
            var selectedNumber = weightedNumbersList.RandomElement(rnd);
            return itemsList[selectedNumber];
        }
    }
}
