using System.Collections.Generic;

namespace SoilOfficeLibrary.BL
{
    /// <summary>
    /// The settings a new SoilProject copies. The defaults make a usable new project: SI units,
    /// a factor of safety of 3, an allowable settlement of 25.4 mm and settlement summed to 2B.
    /// </summary>
    public class Profile
    {
        public UnitSystem UnitSystem { get; set; } = UnitSystem.SI;
        public double Gravity { get; set; } = 9.81;
        public FootingType FootingType { get; set; }
        public List<double> FoundationBreadthList { get; set; } = new List<double> { 1, 1.5, 2, 2.5, 3 };
        public List<double> LBList { get; set; } = new List<double> { 1, 2, 5, 10 };
        public ShearFailureMethod ShearFailureMethod { get; set; } = ShearFailureMethod.Terzaghi;
        public FailureType FailureType { get; set; }
        public double FactorOfSafty { get; set; } = 3;
        public double StrengthReductionFactorPhi { get; set; } = 1;
        public double StrengthReductionFactorC { get; set; } = 1;
        public WaterEffect WaterEffect { get; set; }
        public bool LargeFootingEffect { get; set; }
        public double AllowableSettlement { get; set; } = 0.0254;
        public EffectiveStratumDepthCriteria EffectiveStratumDepthCriteria { get; set; }
        public ObtainingStressMethods EffectiveStratumDepth { get; set; }
        public double I { get; set; } = 0.1;
        public double MultipleB { get; set; } = 2;
        public Es Es { get; set; } = Es.WeightedAverage;
        public ExcavationEffect ExcavationEffect { get; set; }
        public double UW { get; set; } = 1;
        public double ErEs { get; set; } = 1;
        public InfluenceFactor InfluenceFactor { get; set; }
        public Rigidity Rigidity { get; set; } = Rigidity.Flexible;
        public EffectLocation EffectLocation { get; set; } = EffectLocation.Center;
        public Pc Pc { get; set; }
        public ObtainingStressMethods LoadingEffectInConsolidation { get; set; }
        public I_CalculationMethod I_CalculationMethod { get; set; }
    }
}
