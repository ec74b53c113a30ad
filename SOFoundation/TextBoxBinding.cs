/*
 * Checks the text of WPF TextBoxes, TextBlocks or DataGridCells against a ValidationKind and
 * optional limits, and stores the parsed value. On bad input it colors the element red (bad
 * format) or orange (out of range) and sets a tooltip. Each CellValidator records the element's
 * background and tooltip when it is built, so both can be put back after a passing check or by
 * RestoreAppearance. CellValidatorList runs Validate on every enabled item and collects the
 * failures. GetValueFor only has a value to return after a validation pass has run.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DataGridViewTextBoxColumn = System.Windows.Forms.DataGridViewTextBoxColumn;

public sealed class CellValidator
{
    internal Object control;
    internal ValidationKind kind;
    public object tag;
    /// <summary>
    /// ValidateAll skips items whose flag is false, and SetEnabledFor changes it.
    /// </summary>
    internal bool isEnabled = true;
    /// <summary>
    /// Recorded by the constructor only for the three handled element types; for any other element
    /// both stay null.
    /// </summary>
    internal Brush originalBackground;
    internal object originalToolTip;
    /// <summary>
    /// A null limit means no bound on that side. Validate unboxes the limits as double or int
    /// according to kind, so the boxed type must match: an int limit on a Double kind throws
    /// InvalidCastException.
    /// </summary>
    private object min;
    private object max;
    private ValidationState validationError;
    /// <summary>
    /// Set by Validate, and null until the first call. For numeric kinds it keeps the parsed number
    /// even when that number is out of range.
    /// </summary>
    private object Value;



    public CellValidator(Control control, ValidationKind kind, object min = null, object max = null)
    {
        this.control = control;
        this.kind = kind;
        this.min = min; this.max = max;
        if (this.control is TextBox)
        {
            originalBackground = ((TextBox)this.control).Background;
            originalToolTip = ((TextBox)this.control).ToolTip;
        }
        if (this.control is TextBlock)
        {
            originalBackground = ((TextBlock)this.control).Background;
            originalToolTip = ((TextBlock)this.control).ToolTip;
        }
        if (this.control is DataGridCell)
        {
            originalBackground = ((DataGridCell)this.control).Background;
            originalToolTip = ((DataGridCell)this.control).ToolTip;
        }
    }

    /// <summary>
    /// A DataGridCell with other content falls back to Convert.ToString, which gives an empty
    /// string for null. Any other element type also yields an empty string.
    /// </summary>
    public string GetText()
    {
        if (control is TextBox)
            return ((TextBox)control).Text;
        else if (control is TextBlock)
            return ((TextBlock)control).Text;
        else if (control is DataGridCell)
        {
            // A text column's cell holds a TextBlock, or a TextBox while it is edited.
            object content = ((DataGridCell)control).Content;
            if (content is TextBlock)
                return ((TextBlock)content).Text;
            if (content is TextBox)
                return ((TextBox)content).Text;
            return Convert.ToString(content);
        }
        return String.Empty;
    }
    private void SetValue(object value) { Value = value; }
    public object GetValue() { return Value; }
    /// <summary>
    /// Returns true only when the text parses and lies within the limits. validationError is reset
    /// first, so a passing call clears the look left by an earlier failure. Kinds with no case
    /// leave conversion false and the state None, so they return false but keep their original
    /// appearance.
    /// </summary>
    internal bool Validate()
    {
        bool conversion = false;
        validationError = ValidationState.None;
        switch (kind)
        {
            case ValidationKind.Double:
            case ValidationKind.Percentage:
            case ValidationKind.DoublePower:
                // The assignment inside the condition records whether parsing succeeded. The value
                // is stored before the range check: with min 0, max 100 and text "150", Value
                // becomes 150.0, the state is MinMaxValue and the result is false.
                if (conversion = Double.TryParse(GetText(), out double doubleTryParse))
                {
                    SetValue(doubleTryParse);
                    if ((min != null && doubleTryParse < (double)min) ||
                        (max != null && doubleTryParse > (double)max))
                    {
                        conversion = false;
                        validationError = ValidationState.MinMaxValue;
                    }
                }
                else
                {
                    validationError = ValidationState.Format;
                }

                break;
            case ValidationKind.DoubleInfinity:
                // This exact symbol is accepted as Double.MaxValue and skips the min/max check.
                if (GetText() == "✶")
                {
                    conversion = true;
                    SetValue(Double.MaxValue);
                }
                else
                {
                    if (conversion = Double.TryParse(GetText(), out doubleTryParse))
                    {
                        SetValue(doubleTryParse);
                        if ((min != null && doubleTryParse < (double)min) ||
                            (max != null && doubleTryParse > (double)max))
                        {
                            conversion = false;
                            validationError = ValidationState.MinMaxValue;
                        }
                    }
                    else
                    {
                        validationError = ValidationState.Format;
                    }
                }

                break;
            // Items are comma-separated and trimmed, and the loop stops at the first failure,
            // keeping the values parsed so far. For example, "1, 2, x" stores [1, 2] with state
            // Format. Empty text splits into one empty item, so it also fails with Format.
            case ValidationKind.DoubleArray:
                List<double> result = new List<double>();
                string[] items = GetText().Split(',');
                conversion = true;
                foreach (string item in items)
                {
                    if (Double.TryParse(item.Trim(), out double value))
                    {
                        result.Add(value);
                        if ((min == null || value >= (double)min) &&
                            (max == null || value <= (double)max)) continue;
                        conversion = false;
                        validationError = ValidationState.MinMaxValue;
                        break;
                    }
                    else
                    {
                        conversion = false;
                        validationError = ValidationState.Format;
                        break;
                    }
                }

                SetValue(result.ToArray());

                break;
            // Limits for this kind must be boxed ints.
            case ValidationKind.Integer:
                if (conversion = Int32.TryParse(GetText(), out int implicitIntParse))
                {
                    SetValue(implicitIntParse);
                    if ((min != null && implicitIntParse < (int)min) ||
                        (max != null && implicitIntParse > (int)max))
                    {
                        conversion = false;
                        validationError = ValidationState.MinMaxValue;
                    }
                }
                else
                {
                    validationError = ValidationState.Format;
                }

                break;
            default:
                break;
        }

        Brush currentBackground;
        object currentToolTip;
        // Turns the state into a background and tooltip; None puts back the recorded originals.
        switch (validationError)
        {
            case ValidationState.None:
                currentBackground = originalBackground;
                currentToolTip = originalToolTip;
                break;
            case ValidationState.Format:
                currentBackground = Brushes.Red;
                currentToolTip = "Invalid format ! Please enter a valid value.";
                break;
            case ValidationState.MinMaxValue:
                currentBackground = Brushes.Orange;
                currentToolTip = "Value ouside limits ! Please enter a valid value.";
                break;
            default:
                currentBackground = originalBackground;
                currentToolTip = originalToolTip;
                break;
        }
        // The look is written back to the element on every call, whether it passed or failed.
        if (control is TextBox)
        {
            ((TextBox)control).Background = currentBackground;
            ((TextBox)control).ToolTip = currentToolTip;
        }
        if (control is TextBlock)
        {
            ((TextBlock)control).Background = currentBackground;
            ((TextBlock)control).ToolTip = currentToolTip;
        }
        if (control is DataGridCell)
        {
            ((DataGridCell)control).Background = currentBackground;
            ((DataGridCell)control).ToolTip = currentToolTip;
        }
        return conversion;
    }
}

public sealed class CellValidatorList : System.Collections.Generic.List<CellValidator>
{
    public CellValidatorList()
    { }

    /// <summary>
    /// Builds a new errors list on each call, holding the enabled items that failed. Disabled items
    /// are neither validated nor restyled. Returns true when nothing failed, including when the
    /// list is empty.
    /// </summary>
    public bool ValidateAll(out System.Collections.Generic.List<CellValidator> errors)
    {
        errors = new System.Collections.Generic.List<CellValidator>();
        foreach (CellValidator item in this)
        {
            if (item.isEnabled)
            {
                if (!item.Validate())
                {
                    errors.Add(item);
                }
            }
        }

        return errors.Count == 0;
    }
    /// <summary>
    /// Matches by reference, because == on object compares references, and returns the first match.
    /// Returns null when no item matches, before any validation, or when the last Validate stored
    /// nothing.
    /// </summary>
    public object GetValueFor(object control)
    {
        foreach (CellValidator item in this)
        {
            if (item.control == control)
            {
                return (item.GetValue());
            }
        }

        return null;
    }
    /// <summary>
    /// Uses LINQ Contains with default equality against the given array. Disabling an item does not
    /// reset any error styling it already shows.
    /// </summary>
    public void SetEnabledFor(bool choice, object[] controls)
    {
        foreach (CellValidator item in this)
        {
            if (controls.Contains(item.control))
            {
                item.isEnabled = choice;
            }
        }
    }

    /// <summary>
    /// Puts back the recorded background and tooltip on every item, including disabled ones.
    /// </summary>
    internal void RestoreAppearance()
    {
        foreach (CellValidator item in this)
        {
            if (item.control is TextBox)
            {
                ((TextBox)item.control).Background = item.originalBackground;
                ((TextBox)item.control).ToolTip = item.originalToolTip;
            }
            if (item.control is TextBlock)
            {
                ((TextBlock)item.control).Background = item.originalBackground;
                ((TextBlock)item.control).ToolTip = item.originalToolTip;
            }
            if (item.control is DataGridCell)
            {
                ((DataGridCell)item.control).Background = item.originalBackground;
                ((DataGridCell)item.control).ToolTip = item.originalToolTip;
            }
        }
    }
}
