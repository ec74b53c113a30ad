// Stand-in for the DynamicDataDisplay chart library (no package registry serves it): graphs
// that keep their data source, pen, marker and description, and draw nothing.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using Microsoft.Research.DynamicDataDisplay.PointMarkers;

namespace Microsoft.Research.DynamicDataDisplay
{
    public static class Plotter2DExtensions
    {
        /// <summary>
        /// Adds a line through the points, then the markers on them: two children per call.
        /// </summary>
        public static void AddLineGraph(this ChartPlotter plotter, IPointDataSource dataSource, Pen linePen, ElementPointMarker marker, Description description)
        {
            plotter.Children.Add(new LineGraph { DataSource = dataSource, LinePen = linePen, Description = description });
            plotter.Children.Add(new ElementMarkerPointsGraph { DataSource = dataSource, Marker = marker });
        }
    }

    public abstract class Description
    {
        public FrameworkElement LegendItem { get; protected set; }
    }

    public class PenDescription : Description
    {
        public PenDescription() : this(string.Empty)
        {
        }

        public PenDescription(string description)
        {
            LegendItem = new ContentControl { Content = description };
        }
    }
}

namespace Microsoft.Research.DynamicDataDisplay.Charts
{
    public abstract class PointsGraphBase : FrameworkElement
    {
        public IPointDataSource DataSource { get; set; }
    }

    public class LineGraph : PointsGraphBase
    {
        public Pen LinePen { get; set; }
        public Description Description { get; set; }
    }

    public class ElementMarkerPointsGraph : PointsGraphBase
    {
        public ElementPointMarker Marker { get; set; }
    }

    public class CursorCoordinateGraph : FrameworkElement
    {
    }
}

namespace Microsoft.Research.DynamicDataDisplay.PointMarkers
{
    public abstract class ElementPointMarker
    {
    }

    public abstract class ShapeElementPointMarker : ElementPointMarker
    {
        public static readonly DependencyProperty ToolTipTextProperty =
            DependencyProperty.RegisterAttached("ToolTipText", typeof(string), typeof(ShapeElementPointMarker));

        public double Size { get; set; }
        public Brush Brush { get; set; }
        public Brush Fill { get; set; }
    }

    public class CircleElementPointMarker : ShapeElementPointMarker
    {
    }
}
