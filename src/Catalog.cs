using System;
using System.Collections.Generic;
using System.Linq;

namespace Kladovaya
{
    /// <summary>
    /// Every people of the catalogue, each created once, ordered by Order.
    /// </summary>
    public static class Catalog
    {
        public static readonly IReadOnlyList<People> All = typeof(People).Assembly.GetTypes()
            .Where(t => t.IsSubclassOf(typeof(People)) && !t.IsAbstract)
            .Select(t => (People)Activator.CreateInstance(t))
            .OrderBy(p => p.Order)
            .ToList();
    }
}
