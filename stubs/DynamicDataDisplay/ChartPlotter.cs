// Stand-in for the DynamicDataDisplay chart library (no package registry serves it): it keeps
// the plotter's children, graphs and data as the program sets them, and draws nothing.
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Markup;
using Microsoft.Research.DynamicDataDisplay.ViewportRestrictions;

[assembly: XmlnsDefinition("http://research.microsoft.com/DynamicDataDisplay/1.0", "Microsoft.Research.DynamicDataDisplay")]

namespace Microsoft.Research.DynamicDataDisplay
{
    public class ChartPlotter : Control
    {
        public List<object> Children { get; } = new List<object>();
        public Legend Legend { get; } = new Legend();
        public Viewport2D Viewport { get; } = new Viewport2D();

        /// <summary>
        /// Removes what the program added: every child of this stand-in.
        /// </summary>
        public void RemoveUserElements()
        {
            Children.Clear();
        }
    }

    public class Legend
    {
        public double LegendLeft { get; set; }
        public double LegendTop { get; set; }
        public double LegendRight { get; set; }
        public double LegendBottom { get; set; }
    }

    public class Viewport2D
    {
        public List<DomainRestriction> Restrictions { get; } = new List<DomainRestriction>();
    }

    public class HorizontalAxisTitle : ContentControl
    {
    }

    public class VerticalAxisTitle : ContentControl
    {
    }
}
