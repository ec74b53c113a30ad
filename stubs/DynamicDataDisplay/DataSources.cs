// Stand-in for the DynamicDataDisplay chart library (no package registry serves it): data
// sources that keep their data and mappings for the graphs.
using System;
using System.Collections.Generic;
using System.Windows;

namespace Microsoft.Research.DynamicDataDisplay.DataSources
{
    public interface IPointDataSource
    {
    }

    public class EnumerableDataSource<T> : IPointDataSource
    {
        public EnumerableDataSource(IEnumerable<T> data)
        {
            Data = data;
        }

        public IEnumerable<T> Data { get; }
        public Func<T, double> XMapping { get; private set; }
        public Func<T, double> YMapping { get; private set; }
        public Dictionary<DependencyProperty, Func<T, object>> Mappings { get; } = new Dictionary<DependencyProperty, Func<T, object>>();

        public void SetXMapping(Func<T, double> mapping)
        {
            XMapping = mapping;
        }

        public void SetYMapping(Func<T, double> mapping)
        {
            YMapping = mapping;
        }

        public void AddMapping(DependencyProperty property, Func<T, object> mapping)
        {
            Mappings[property] = mapping;
        }
    }

    /// <summary>
    /// Points whose coordinates come from several sources: x from one, y from another.
    /// </summary>
    public class CompositeDataSource : IPointDataSource
    {
        public CompositeDataSource(params IPointDataSource[] dataParts)
        {
            DataParts = dataParts;
        }

        public IPointDataSource[] DataParts { get; }
    }
}
