// Stand-in for the DynamicDataDisplay chart library (no package registry serves it): the
// viewport restriction the program sets, kept and not applied, and the library's namespaces
// that the program imports and takes nothing from. A namespace is seen from another assembly
// only through a type in it, so each holds one internal, unused type.
using System;
using System.Collections.Generic;

namespace Microsoft.Research.DynamicDataDisplay.ViewportRestrictions
{
    public class DisplayRange
    {
        public DisplayRange(double start, double end)
        {
            Start = start;
            End = end;
        }

        public double Start { get; }
        public double End { get; }
    }

    public class DomainRestriction
    {
        public DisplayRange Y { get; set; }
    }
}

namespace Microsoft.Research.DynamicDataDisplay.Common
{
    public static class IListExtensions
    {
        /// <summary>
        /// Removes every item of the given type (or derived from it).
        /// </summary>
        public static void RemoveAll<T>(IList<T> list, Type type)
        {
            for (int i = list.Count - 1; i >= 0; i--)
                if (type.IsInstanceOfType(list[i]))
                    list.RemoveAt(i);
        }
    }
}

namespace Microsoft.Research.DynamicDataDisplay.Charts.Navigation
{
    internal static class NamespaceMarker
    {
    }
}

namespace Microsoft.Research.DynamicDataDisplay.Navigation
{
    internal static class NamespaceMarker
    {
    }
}

namespace Microsoft.Research.DynamicDataDisplay.Filters
{
    internal static class NamespaceMarker
    {
    }
}
