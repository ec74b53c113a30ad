namespace SoilOfficeLibrary.BL
{
    // Every enum has a member with the value 0, since XmlSerializer writes and reads the settings
    // that use them.

    public enum UnitSystem { SI, Metric }

    /// <summary>
    /// Length and PressureFactor are the names the bearing-capacity screen uses for LengthCmM
    /// (settlements: m in SI, cm in Metric) and Ks (the Ks charts).
    /// </summary>
    public enum Unit
    {
        LengthM,
        LengthCmM,
        Density,
        Ks,
        Angle,
        Pressure,
        Acceleration,
        Length = LengthCmM,
        PressureFactor = Ks
    }

    public enum Es { Manual, Graph, WeightedAverage }

    public enum Rigidity { Flexible, Rigid }

    public enum EffectLocation { Center, Corner }

    public enum ShearFailureMethod { Terzaghi, Navy_1986 }

    public enum Shape { Square, Rectangular, Strip }

    public enum FootingType { Spread }

    public enum FailureType { General }

    public enum WaterEffect { None }

    public enum ExcavationEffect { None }

    public enum Pc { None }

    public enum EffectiveStratumDepthCriteria { None }

    public enum ObtainingStressMethods { None }

    public enum I_CalculationMethod { None }

    public enum InfluenceFactor { None }

    public enum APPROXIMATE_Options { None }
}
