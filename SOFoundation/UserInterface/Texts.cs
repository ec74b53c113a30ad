using System.Collections.Generic;
using System.Windows.Media;

namespace SOFoundation.UserInterface
{
    /// <summary>
    /// Titles the screens show through ToString().
    /// </summary>
    public enum Title
    {
        ALL,
        FOUNDATION_BREADTH,
        SETTLEMENT,
        SETTLEMENT_LIMIT
    }

    public enum MessageType
    {
        Warning,
        Error
    }

    /// <summary>
    /// The colour of each series, one per L/B ratio index; the palette repeats past its end.
    /// </summary>
    public static class SOColor
    {
        private static readonly Brush[] Palette =
        {
            Brushes.RoyalBlue, Brushes.Crimson, Brushes.ForestGreen, Brushes.DarkOrange,
            Brushes.DarkViolet, Brushes.Teal, Brushes.Sienna, Brushes.DimGray
        };

        public static Brush Get(int index)
        {
            return Palette[index % Palette.Length];
        }
    }

    public enum SOIndex
    {
        BEARING_CAPACITY_ANALYSIS_TEXTBOX_ALLOWABLEBC
    }

    /// <summary>
    /// The screens' report texts, as format strings.
    /// </summary>
    public static class SOString
    {
        private static readonly Dictionary<SOIndex, string> Texts = new Dictionary<SOIndex, string>
        {
            // 0 q, 1 pressure unit, 2 line break, 3 allowable settlement, 4 length unit.
            { SOIndex.BEARING_CAPACITY_ANALYSIS_TEXTBOX_ALLOWABLEBC,
                "Settlement under the stress q = {0} {1}, against the footing breadth, for each L/B ratio.{2}{2}The dashed line is the allowable settlement, {3} {4}: a breadth whose settlement lies below it carries q." }
        };

        public static string Get(SOIndex index)
        {
            return Texts[index];
        }
    }
}
