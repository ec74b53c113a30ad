using System;
using System.Data;

namespace SoilOfficeLibrary.BL
{
    /// <summary>
    /// The bearing capacity and settlement of one footing of a project: a breadth, a length and a
    /// shape. Call CalcZ, then CalcShear, then read the results. All values are SI: kPa, m and
    /// kN/m3.
    /// </summary>
    public class Assay
    {
        /// <summary>
        /// The depth below the footing base is cut into this many slices to sum the strain.
        /// </summary>
        private const int Slices = 200;

        /// <summary>
        /// Depth below the footing base down to which settlement is summed.
        /// </summary>
        private double _Z;

        // Settlements under a stress of 1 kPa: settlement is linear in the stress.
        private double _UnitSettlementCenter, _UnitSettlementCorner;

        public SoilProject Project { get; set; }
        public double Breadth { get; set; }
        public double Length { get; set; }
        public Shape Shape { get; set; }

        /// <summary>Allowable stress against shear failure: ultimate capacity / factor of safety.</summary>
        public double Q_sh_all { get; private set; }
        /// <summary>The stress that settles by the project's allowable settlement.</summary>
        public double SettlementQ { get; private set; }
        /// <summary>The smaller of Q_sh_all and SettlementQ.</summary>
        public double Q_Allowable { get; private set; }
        public double S_QAllowable_Center { get; private set; }
        public double S_QAllowable_Corner { get; private set; }
        public double KS_Center { get; private set; }
        public double KS_Corner { get; private set; }
        public double KS_Average { get; private set; }

        /// <summary>
        /// Z = MultipleB x Breadth, not below the rigid layer (RigidZ, measured from the footing
        /// base).
        /// </summary>
        public void CalcZ()
        {
            _Z = Math.Min(Project.MultipleB * Breadth, Project.RigidZ);
        }

        /// <summary>
        /// Computes every result: the shear capacity by the given method, then the settlements,
        /// the allowable stress and the moduli of subgrade reaction.
        /// </summary>
        public void CalcShear(ShearFailureMethod method)
        {
            Q_sh_all = UltimateBearingCapacity(method) / Project.FactorOfSafty;

            double es = SoilModulus();
            double centerFlexible = 4 * InfluenceIntegral(Breadth / 2, Length / 2) / es;
            double cornerFlexible = InfluenceIntegral(Breadth, Length) / es;
            double unitSettlementAverage;
            if (Project.Rigidity == Rigidity.Flexible)
            {
                // Average of a flexible footing: (2 x centre + corner) / 3, which gives 0.93 of
                // the centre for a square on a deep elastic layer (0.95 in the exact solution).
                _UnitSettlementCenter = centerFlexible;
                _UnitSettlementCorner = cornerFlexible;
                unitSettlementAverage = (2 * centerFlexible + cornerFlexible) / 3;
            }
            else
            {
                // A rigid footing settles uniformly by 0.93 of a flexible footing's centre
                // settlement (Das, Principles of Foundation Engineering).
                _UnitSettlementCenter = _UnitSettlementCorner = unitSettlementAverage = 0.93 * centerFlexible;
            }

            SettlementQ = Project.AllowableSettlement / CalculateSettlement(1);
            Q_Allowable = Math.Min(Q_sh_all, SettlementQ);
            S_QAllowable_Center = Q_Allowable * _UnitSettlementCenter;
            S_QAllowable_Corner = Q_Allowable * _UnitSettlementCorner;
            KS_Center = Q_Allowable / S_QAllowable_Center;
            KS_Corner = Q_Allowable / S_QAllowable_Corner;
            KS_Average = Q_Allowable / (Q_Allowable * unitSettlementAverage);
        }

        /// <summary>
        /// Settlement in m under the stress q in kPa, at the project's EffectLocation (for a rigid
        /// footing, its one value). Valid after CalcShear.
        /// </summary>
        public double CalculateSettlement(double q)
        {
            return q * (Project.EffectLocation == EffectLocation.Center ? _UnitSettlementCenter : _UnitSettlementCorner);
        }

        /// <summary>
        /// Ultimate bearing capacity with the averaged soil parameters of this breadth.
        /// Terzaghi: Nq = e^(2 (3π/4 - φ/2) tan φ) / (2 cos²(45 + φ/2)), Nc = (Nq - 1) cot φ
        /// (1.5π + 1 = 5.7 at φ 0), Nγ = 2 (Nq + 1) tan φ / (1 + 0.4 sin 4φ) (Coduto's fit of
        /// Terzaghi's values); q_ult = sc c Nc + q Nq + 0.5 sγ γ B Nγ with sc = 1 + 0.3 B/L and
        /// sγ = 1 - 0.2 B/L (strip 1 and 1, square 1.3 and 0.8).
        /// Navy_1986 (NAVFAC DM-7.02, 1986): Nq = e^(π tan φ) tan²(45 + φ/2), Nc = (Nq - 1) cot φ
        /// (π + 2 = 5.14 at φ 0), Nγ = 2 (Nq + 1) tan φ; q_ult = sc c Nc + sq q Nq + 0.5 sγ γ B Nγ
        /// with De Beer's shape terms sc = 1 + (B/L)(Nq/Nc), sq = 1 + (B/L) tan φ, sγ = 1 - 0.4 B/L.
        /// </summary>
        private double UltimateBearingCapacity(ShearFailureMethod method)
        {
            double gamma = AverageOf("Gamma_m");
            double phi = Math.Atan(Project.StrengthReductionFactorPhi * Math.Tan(Common.DegreeToRadian(AverageOf("Phi_m"))));
            double c = Project.StrengthReductionFactorC * AverageOf("c_m");
            double q = Project.qUF;
            double bl = Shape == Shape.Strip ? 0 : Shape == Shape.Square ? 1 : Breadth / Length;
            double tanPhi = Math.Tan(phi);
            double nq, nc, ngamma;

            if (method == ShearFailureMethod.Navy_1986)
            {
                nq = Math.Exp(Math.PI * tanPhi) * Math.Pow(Math.Tan(Math.PI / 4 + phi / 2), 2);
                nc = phi > 0 ? (nq - 1) / tanPhi : Math.PI + 2;
                ngamma = 2 * (nq + 1) * tanPhi;
                return (1 + bl * nq / nc) * c * nc + (1 + bl * tanPhi) * q * nq + 0.5 * (1 - 0.4 * bl) * gamma * Breadth * ngamma;
            }

            nq = Math.Exp(2 * (3 * Math.PI / 4 - phi / 2) * tanPhi) / (2 * Math.Pow(Math.Cos(Math.PI / 4 + phi / 2), 2));
            nc = phi > 0 ? (nq - 1) / tanPhi : 1.5 * Math.PI + 1;
            ngamma = 2 * (nq + 1) * tanPhi / (1 + 0.4 * Math.Sin(4 * phi));
            return (1 + 0.3 * bl) * c * nc + q * nq + 0.5 * (1 - 0.2 * bl) * gamma * Breadth * ngamma;
        }

        /// <summary>
        /// One row of the project's averages table, in the column of this breadth.
        /// </summary>
        private double AverageOf(string parameter)
        {
            DataTable table = Project.AverageOfParameterTable;
            foreach (DataRow row in table.Rows)
                if ((string)row["Parameter"] == parameter)
                    return Convert.ToDouble(row[Breadth.ToString()]);
            throw new ArgumentException(parameter);
        }

        /// <summary>
        /// Es over the depth Z: from the project's setting, or for WeightedAverage the
        /// thickness-weighted average of the calculated layers' Es down to Z.
        /// </summary>
        private double SoilModulus()
        {
            if (Project.EsSetting.EsType != Es.WeightedAverage)
                return Project.GetEsValue(Breadth, Length / Breadth, _Z);

            double sum = 0;
            foreach (LayerInfo layer in Project.CalculatedLayers)
            {
                double inside = Math.Min(layer.Depth, _Z) - Math.Max(layer.Depth - layer.Thickness, 0);
                if (inside > 0)
                    sum += inside * layer.Es;
            }
            return sum / _Z;
        }

        /// <summary>
        /// The integral over 0..Z of the stress under a corner of a uniformly loaded b x l
        /// rectangle per unit load (Boussinesq, integrated by Newmark), by the midpoint rule.
        /// </summary>
        private double InfluenceIntegral(double b, double l)
        {
            double dz = _Z / Slices, sum = 0;
            for (int i = 0; i < Slices; i++)
            {
                double z = (i + 0.5) * dz;
                double m = b / z, n = l / z;
                double v = m * m + n * n + 1, root = Math.Sqrt(v);
                sum += (2 * m * n * root / (v + m * m * n * n) * (v + 1) / v
                    + Math.Atan2(2 * m * n * root, v - m * m * n * n)) / (4 * Math.PI) * dz;
            }
            return sum;
        }
    }
}
