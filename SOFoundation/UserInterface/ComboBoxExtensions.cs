using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace SOFoundation.UserInterface
{
    /// <summary>
    /// A combo-box entry that shows and holds one value.
    /// </summary>
    public class ListItem
    {
        public string Value { get; set; }

        public override string ToString()
        {
            return Value;
        }
    }

    public static class ComboBoxExtensions
    {
        /// <summary>
        /// Replaces the items with a ListItem per member of the enum, Value its name.
        /// </summary>
        public static void FillWithEnum(this ComboBox comboBox, Type enumType)
        {
            comboBox.Items.Clear();
            foreach (string name in Enum.GetNames(enumType))
                comboBox.Items.Add(new ListItem { Value = name });
        }

        /// <summary>
        /// Replaces the items with the numbers as strings.
        /// </summary>
        public static void FillWithList(this ComboBox comboBox, List<double> values)
        {
            comboBox.Items.Clear();
            foreach (double value in values)
                comboBox.Items.Add(value.ToString());
        }

        /// <summary>
        /// Selects the first item whose value (a ListItem's Value, or the item's text) is the
        /// given one.
        /// </summary>
        public static void SelectByValue(this ComboBox comboBox, string value)
        {
            foreach (object item in comboBox.Items)
            {
                if (item.ToString() == value)
                {
                    comboBox.SelectedItem = item;
                    return;
                }
            }
        }
    }
}
