/// <summary>
/// What a CellValidator (TextBoxBinding.cs) parses its control's text as.
/// </summary>
public enum ValidationKind
{
    Double,
    Percentage,
    DoublePower,
    DoubleInfinity,
    DoubleArray,
    Integer
}

/// <summary>
/// Why a CellValidator refused its text: None, a text that does not parse, or a value out of its
/// limits.
/// </summary>
public enum ValidationState
{
    None,
    Format,
    MinMaxValue
}
