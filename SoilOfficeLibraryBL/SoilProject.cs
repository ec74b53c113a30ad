/*
 * Holds one foundation design project: its details, analysis settings, soil layers and the breadth
 * and L/B lists, and turns them into values for the footing calculations. Save and Load pass the
 * whole object through XML serialization and Common's byte encryption with the project file key,
 * and Clone uses the same XML round trip. After each deserialization the layer back-references and
 * the EsSetting breadth and L/B lists are pointed at the new object again.
 * CalcPressureDistribution cuts the layers below depth D into sublayers, splitting them at the
 * water level, and sums the soil weight above D. CalcAverageOfParameter runs it and caches a table
 * of depth-weighted averages per breadth, while GetEsValue, the unit helpers and IsEqual read the
 * same settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Xml.Serialization;
using System.Collections.Specialized;
using System.Data;

namespace SoilOfficeLibrary.BL
{
    [Serializable]
    public class SoilProject : ICloneable
    {
        #region Properties
        /// <summary>
        /// Backing field for UW, which CalcPressureDistribution multiplies into q0.
        /// </summary>
        private double _UW;
        /// <summary>
        /// Cache behind AverageOfParameterTable; null until CalcAverageOfParameter completes, and
        /// null again after ClearAverageOfParameterTable. Changing settings or layers does not
        /// reset it, so ClearAverageOfParameterTable must be called before the next read can
        /// recompute.
        /// </summary>
        private DataTable _AverageOfParameterTable;
        /// <summary>
        /// Not serialized, so a loaded or cloned project starts with it false; nothing in this
        /// class reads it.
        /// </summary>
        [XmlIgnore]
        public bool Unmodifiable = false;
        private double _T = 1;
        private double _D = 1;
        /// <summary>
        /// The Double.MaxValue default makes every depth comparison against Dw false, so no layer
        /// is marked underwater and none is split until a real level is set.
        /// </summary>
        private double _Dw = Double.MaxValue;
        private double _FactorOfSafty = 4;
        private double _I = 0.1;

        /// <summary>
        /// Parameterless constructor, also the one XmlSerializer goes through when Load and Clone
        /// rebuild a project; the stored data then fills GraphicLayers and overwrites DateTime.
        /// </summary>
        public SoilProject()
        {
            GraphicLayers = new List<LayerInfo>();
            EsSetting = new EsSetting();
            DateTime = System.DateTime.Now;
        }

        

        /// <summary>
        /// Copies the analysis settings from a Profile, and a null profile is replaced by a new
        /// Profile so that its defaults apply. The breadth and L/B lists are copied into new lists,
        /// so later edits here do not reach the profile. D, T, Dw, Approximate_Options and the
        /// layers keep their field defaults.
        /// </summary>
        public SoilProject(Profile profile)
        {
            GraphicLayers = new List<LayerInfo>();
            EsSetting = new EsSetting();
            DateTime = System.DateTime.Now;



            #region Default Settings
            if (profile == null)
                profile = new Profile();
            #endregion

            #region Project Information
            this.UnitSystem = profile.UnitSystem;
            this.Gravity = profile.Gravity;

            this.FootingType = profile.FootingType;
            FoundationBreadth_List = new List<double>(profile.FoundationBreadthList);
            LB_List = new List<double>(profile.LBList);
            this.ShearFailureMethod = profile.ShearFailureMethod;
            this.FailureType = profile.FailureType;
            this.FactorOfSafty = profile.FactorOfSafty;

            StrengthReductionFactorPhi = profile.StrengthReductionFactorPhi;
            StrengthReductionFactorC = profile.StrengthReductionFactorC;
            this.WaterEffect = profile.WaterEffect;
            this.LargeFootingEffect = profile.LargeFootingEffect;
            this.AllowableSettlement = profile.AllowableSettlement;
            this.EffectiveStratumDepthCriteria = profile.EffectiveStratumDepthCriteria;
            this.EffectiveStratumDepth = profile.EffectiveStratumDepth;
            this.I = profile.I;
            this.MultipleB = profile.MultipleB;
            // Only the Es type comes from the profile; the rest of EsSetting stays as a new
            // EsSetting leaves it.
            this.EsSetting.EsType = profile.Es;
            this.ExcavationEffect = profile.ExcavationEffect;
            this.UW = profile.UW;
            ErEs = profile.ErEs;
            this.InfluenceFactor = profile.InfluenceFactor;
            this.Rigidity = profile.Rigidity;
            this.EffectLocation = profile.EffectLocation;
            this.Pc = profile.Pc;
            this.LoadingEffectInConsolidation = profile.LoadingEffectInConsolidation;
            this.I_CalculationMethod = profile.I_CalculationMethod;
            #endregion
        }

        /// <summary>
        /// Keeps the caller's own list objects rather than copies, unlike the Profile constructor,
        /// so the caller and this project share them. Every other setting keeps its default.
        /// </summary>
        public SoilProject(List<double> lbList, List<double> foundationBreadthList)
        {
            GraphicLayers = new List<LayerInfo>();
            EsSetting = new EsSetting();
            DateTime = System.DateTime.Now;

            LB_List = lbList;
            FoundationBreadth_List = foundationBreadthList;
        }

        #endregion

        #region PUBLIC PROPERTIES

        #region ProjectInformation

        public String ProjectName { get; set; }
        public String Client { get; set; }
        public String Location { get; set; }
        public String ProjectCode { get; set; }
        public DateTime DateTime { get; set; }
        public String Comment { get; set; }

        /// <summary>
        /// Load(string) sets this. It is not part of the stored data, so a project loaded from
        /// bytes or cloned has it null.
        /// </summary>
        [XmlIgnore]
        public string FilePath { get; set; }
        #endregion

        /// <summary>
        /// Deep copy by XML round trip, so only what the serializer writes is carried over. Members
        /// marked XmlIgnore (FilePath, UnitSystem, Unmodifiable, CalculatedLayers, GammaUF, q0,
        /// SettlementPrecision) and the private table cache come back at their initial values. Each
        /// copied layer is then pointed at the copy, so no layer of the copy refers back to this
        /// project.
        /// </summary>
        public object Clone()
        {
            byte[] arr = Common.XmlSerializeObject(this);
            SoilProject newSoilProject = Common.xmlDeserializeObject<SoilProject>(arr);
            foreach (LayerInfo layerInfo in newSoilProject.GraphicLayers)
            {
                layerInfo.SoilProject = newSoilProject;
            }
            // The EsSetting lists are not serialized with it, so they are set again from the
            // copy's own lists after the copy.
            newSoilProject.EsSetting.FoudationBreadthList = newSoilProject.FoundationBreadth_List;
            // Under the Terzaghi method LB_List yields a fresh {1, 10} list, and that list is what
            // the copy's EsSetting receives.
            newSoilProject.EsSetting.LBList = newSoilProject.LB_List;
            return newSoilProject;
        }

        /// <summary>
        /// Writes the XML form encrypted with Common.ProjectFileKey, replacing any file already at
        /// path; Load reverses both steps with the same key.
        /// </summary>
        public void Save(string path)
        {
            System.IO.File.WriteAllBytes(path, Common.EncryptByteArray(Common.XmlSerializeObject(this), Common.ProjectFileKey));
        }

        /// <summary>
        /// Returns null when no file exists at path. Otherwise it reads all bytes, decodes them
        /// through Load(byte[]) and records path in FilePath, which the stored data does not hold.
        /// </summary>
        public static SoilProject Load(string path)
        {
            if (!System.IO.File.Exists(path))
                return null;
            var tmp = Load(System.IO.File.ReadAllBytes(path));
            tmp.FilePath = path;
            return tmp;
        }

        /// <summary>
        /// Decrypts with the project file key and deserializes. It then restores what the XML does
        /// not link: each layer's reference to its project, and EsSetting's breadth and L/B lists,
        /// which are set to the same objects that FoundationBreadth_List and LB_List return.
        /// </summary>
        public static SoilProject Load(byte[] sofFileContent)
        {
            var tmp = Common.xmlDeserializeObject<SoilProject>(Common.DecryptByteArray(sofFileContent, Common.ProjectFileKey));
            foreach (LayerInfo layerInfo in tmp.GraphicLayers)
            {
                layerInfo.SoilProject = tmp;
            }
            tmp.EsSetting.FoudationBreadthList = tmp.FoundationBreadth_List;
            tmp.EsSetting.LBList = tmp.LB_List;
            return tmp;
        }

        #region Project Condition

        public double T
        {
            get { return _T; }
            set { _T = value; }
        }

        /// <summary>
        /// Depth that splits the layers: CalcPressureDistribution sums the soil above it as weight,
        /// measures the calculated layer depths from it, and GetEsValue starts its Es integral
        /// there.
        /// </summary>
        public double D
        {
            get { return _D; }
            set { _D = value; }
        }

        /// <summary>
        /// Water level depth. A calculated part whose top is at or below it is marked Underwater,
        /// and a sublayer it passes through is split in two at this depth.
        /// </summary>
        public double Dw
        {
            get { return _Dw; }
            set { _Dw = value; }
        }

        public double Gravity { get; set; }

        public double FactorOfSafty
        {
            get { return _FactorOfSafty; }
            set { _FactorOfSafty = value; }
        }

        public ExcavationEffect ExcavationEffect { get; set; }

        public double UW
        {
            get { return _UW; }
            set { _UW = value; }
        }



        public double I
        {
            get { return _I; }
            set { _I = value; }
        }

        public FootingType FootingType { get; set; }

        /// <summary>
        /// With the Terzaghi method the getter ignores the stored list and builds a new {1, 10}
        /// list on each call, so items added through it in that mode are not kept. The setter
        /// always writes _LB_List, which the getter returns again once another method is chosen.
        /// </summary>
        [XmlIgnore]
        public List<double> LB_List
        {
            get
            {
                if (ShearFailureMethod == ShearFailureMethod.Terzaghi)
                {
                    List<double> tmp = new List<double>();
                    tmp.Add(1);
                    tmp.Add(10);
                    return tmp;
                }
                return _LB_List;
            }
            set { _LB_List = value; }
        }

        public EsSetting EsSetting { get; set; }

        public Pc Pc { get; set; }

        public EffectiveStratumDepthCriteria EffectiveStratumDepthCriteria { get; set; }

        public ObtainingStressMethods EffectiveStratumDepth { get; set; }
        public ObtainingStressMethods LoadingEffectInConsolidation { get; set; }

        public I_CalculationMethod I_CalculationMethod { get; set; }

        public Rigidity Rigidity { get; set; }

        public EffectLocation EffectLocation { get; set; }

        public InfluenceFactor InfluenceFactor { get; set; }

        public ShearFailureMethod ShearFailureMethod { get; set; }

        public WaterEffect WaterEffect { get; set; }

        public FailureType FailureType { get; set; }

        public Boolean LargeFootingEffect { get; set; }

        public APPROXIMATE_Options Approximate_Options { get; set; }

        /// <summary>
        /// Not serialized, so after Load or Clone it holds the enum's default value until set
        /// again.
        /// </summary>
        [XmlIgnore]
        public UnitSystem UnitSystem { get; set; }

        #endregion Project Condition

        #region GridLayers

        /// <summary>
        /// Input layers in depth order, each with Depth as its bottom depth from ground and
        /// Thickness above it. CalcPressureDistribution needs them contiguous from ground level,
        /// because the weighted part of a layer cut by D is D minus the summed thickness above it.
        /// </summary>
        public List<LayerInfo> GraphicLayers { get; set; }

        /// <summary>
        /// Null until CalcPressureDistribution first runs, rebuilt on each run and not serialized.
        /// Its depths are measured from D, not from ground.
        /// </summary>
        [XmlIgnore]
        public List<LayerInfo> CalculatedLayers { get; set; }

        /// <summary>
        /// Average unit weight of the soil above D, set by CalcPressureDistribution; zero when D is
        /// not positive.
        /// </summary>
        [XmlIgnore]
        public double GammaUF { get; set; }

        /// <summary>
        /// Summed soil weight above D times UW, set by CalcPressureDistribution.
        /// </summary>
        [XmlIgnore]
        public double q0 { get; set; }

        /// <summary>
        /// Gives back the summed soil weight above D. For example, D = 1.5 under one layer of Gamma
        /// 18 gives GammaUF 18 and qUF 27, and qUF is 0 before CalcPressureDistribution runs.
        /// </summary>
        [XmlIgnore]
        public double qUF
        {
            get { return GammaUF * D; }
        }

        /// <summary>
        /// Always equal to Gravity.
        /// </summary>
        public double GammaW { get { return Gravity * 1; } }

        #endregion GridLayers

        #region Values

        public double StripFactor { get; set; }

        /// <summary>
        /// Public field, so XmlSerializer stores it directly. Each value becomes a column name in
        /// AverageOfParameterTable and must match exactly for GetEsValue's manual lookup.
        /// </summary>
        public List<double> FoundationBreadth_List = new List<double>();
        /// <summary>
        /// Stored list behind LB_List. It is public, so the XML form keeps it even though LB_List
        /// itself is XmlIgnore, and IsEqual compares this field so the Terzaghi override plays no
        /// part.
        /// </summary>
        public List<double> _LB_List = new List<double>();

        public double ErEs = 1;
        public double AllowableSettlement = 0.0254;
        public double AllowableSettlementSpread = 0.0254;
        public double AllowableSettlementConinuous = 0.0254;
        public double AllowableSettlementMat = 0.0254;

        /// <summary>
        /// Not serialized, so a loaded or cloned project gets 0.005 from this initializer.
        /// </summary>
        [XmlIgnore]
        public double SettlementPrecision = 0.005;

        public double MultipleB = 1;
        public double RigidZ = Double.MaxValue;

        public double StrengthReductionFactorC = 1;
        public double StrengthReductionFactorPhi = 1;

        

        #endregion Values


        #region DataTable

        /// <summary>
        /// Computes the table on first read and then returns the cached table until
        /// ClearAverageOfParameterTable is called. When no calculated layers exist,
        /// CalcAverageOfParameter leaves the cache empty, so the read returns null and the next
        /// read tries again.
        /// </summary>
        public System.Data.DataTable AverageOfParameterTable
        {
            get
            {
                if (_AverageOfParameterTable == null)
                    CalcAverageOfParameter();
                return _AverageOfParameterTable;
            }
        }

        public void ClearAverageOfParameterTable()
        {
            _AverageOfParameterTable = null;
        }

        /// <summary>
        /// For every foundation breadth, finds a failure depth below D and the thickness-weighted
        /// average Gamma, Phi and c of the soil down to it. It writes these as rows of a table with
        /// one column per breadth.
        /// </summary>
        public void CalcAverageOfParameter()
        {
            // Rebuilds CalculatedLayers, q0 and GammaUF first, so the table reflects the current
            // layers, D and Dw.
            CalcPressureDistribution();
            if (CalculatedLayers.Count == 0)
                return;

            DataTable AverageOfParameterTable = new DataTable();
            AverageOfParameterTable.Columns.Add("Parameter");

            DataRow weightedAverageGammaRow, weightedAveragePhiRow, weightedAverageCRow, facingSurfaceRow, lengthRowW;

            foreach (double FD in FoundationBreadth_List)
            {
                // Column 0 holds the row names, so breadths fill columns 1 onward. Two equal
                // breadths give the same column name, and DataTable rejects the duplicate.
                AverageOfParameterTable.Columns.Add(FD.ToString());
            }

            Double[] WeightedAverageGamma, WeightedAveragePhi, WeightedAverageC, facingSurface;


            // One slot per breadth. An empty breadth list gives a table with only the Parameter
            // column and the five named rows.
            int count = FoundationBreadth_List.Count;
            WeightedAverageGamma = new double[count];
            WeightedAveragePhi = new double[count];
            WeightedAverageC = new double[count];

            facingSurface = new double[count];


            for (Int32 index = 0; index < count; index++)
            {
                double w, failureDepth, weightedPhi;
                failureDepth = 0;
                w = 0;
                // The first calculated layer's Phi seeds the iteration.
                weightedPhi = CalculatedLayers[0].Phi_U;

                double breadth = FoundationBreadth_List[index];
                // Ten fixed passes with no convergence test: each pass sets the failure depth from
                // the current Phi as 0.5 * B * tan(45 + Phi / 2), then recomputes Phi as atan of
                // the thickness-weighted sum of tan(Phi) over that depth. With B = 2 and a 1 m
                // layer of Phi 30 over Phi 20: depth 1.732, sum 1 * 0.577 + 0.732 * 0.364 = 0.843,
                // Phi = atan(0.487) = 26.0, and the next pass gives depth 1.60.
                int m = 10;

                for (int i = 0; i < m; i++)
                {
                    w = failureDepth = 0.5 * breadth * Math.Tan(Common.DegreeToRadian(45 + weightedPhi / 2.0));
                    Double sigmaTanPhi = 0;
                    // Walks the layers top down, taking whole layers while the remaining depth w
                    // exceeds them and a partial share of the layer it ends in. If the depth runs
                    // past every layer, Phi keeps its value from the previous pass.
                    foreach (LayerInfo layer in CalculatedLayers)
                    {
                        if (w > layer.Thickness)
                        {
                            sigmaTanPhi +=
                                    layer.Thickness * Math.Tan(layer.Phi_U * Math.PI / 180);
                            w = w - layer.Thickness;
                        }
                        else
                        {
                            sigmaTanPhi += w * Math.Tan(layer.Phi_U * Math.PI / 180);
                            weightedPhi = Math.Atan(sigmaTanPhi / failureDepth) * 180 / Math.PI;
                            break;
                        }
                    }
                }
                // failureDepth comes from the last pass's starting Phi, while weightedPhi has
                // already been updated from that depth, so the two stored values are one step
                // apart.
                facingSurface[index] = failureDepth;
                WeightedAveragePhi[index] = weightedPhi;


                // Same top-down walk over the final depth, weighting Gamma and c_U by thickness.
                // If the depth passes every layer, no average is written and the arrays keep 0.
                Double sigma = 0;
                Double sigma_c = 0;

                w = failureDepth;
                foreach (LayerInfo layer in CalculatedLayers)
                {
                    if (w > layer.Thickness)
                    {
                        sigma += layer.Thickness * layer.Gamma;
                        sigma_c += layer.Thickness * layer.c_U;
                        w = w - layer.Thickness;
                    }
                    else
                    {
                        sigma += w * layer.Gamma;
                        WeightedAverageGamma[index] = sigma / failureDepth;

                        sigma_c += w * layer.c_U;
                        WeightedAverageC[index] = sigma_c / failureDepth;
                        break;
                    }
                }
            }

            // Five rows in fixed order: Gamma_m, Phi_m, c_m, Facing Surface holding the failure
            // depth, and W holding the breadth itself.
            weightedAverageGammaRow = AverageOfParameterTable.NewRow();
            weightedAveragePhiRow = AverageOfParameterTable.NewRow();
            weightedAverageCRow = AverageOfParameterTable.NewRow();


            facingSurfaceRow = AverageOfParameterTable.NewRow();
            lengthRowW = AverageOfParameterTable.NewRow();

            weightedAverageGammaRow["Parameter"] = "Gamma_m";
            weightedAveragePhiRow["Parameter"] = "Phi_m";
            weightedAverageCRow["Parameter"] = "c_m";

            facingSurfaceRow["Parameter"] = "Facing Surface";
            lengthRowW["Parameter"] = "W";
            for (Int32 index = 0; index < FoundationBreadth_List.Count; index++)
            {
                // index + 1 skips the Parameter column.
                weightedAverageGammaRow[index + 1] = WeightedAverageGamma[index];
                weightedAveragePhiRow[index + 1] = WeightedAveragePhi[index];
                weightedAverageCRow[index + 1] = WeightedAverageC[index];
                facingSurfaceRow[index + 1] = facingSurface[index];
                lengthRowW[index + 1] = FoundationBreadth_List[index];
            }
            
            AverageOfParameterTable.Rows.Add(weightedAverageGammaRow);
            AverageOfParameterTable.Rows.Add(weightedAveragePhiRow);
            AverageOfParameterTable.Rows.Add(weightedAverageCRow);

            AverageOfParameterTable.Rows.Add(facingSurfaceRow);
            AverageOfParameterTable.Rows.Add(lengthRowW);

            // The cache is set only once the table is complete.
            _AverageOfParameterTable = AverageOfParameterTable;
        }

        /// <summary>
        /// Turns GraphicLayers into CalculatedLayers. Soil above D is summed into the weight, and
        /// each layer reaching below D is cut into SublayerCount equal parts, with the part D
        /// passes through trimmed at D and any part the water level passes through split at Dw.
        /// Depths are then shifted to start at D, a filler layer extends the profile to 1000 below
        /// ground, and q0 and GammaUF are set.
        /// </summary>
        private void CalcPressureDistribution()
        {
            CalculatedLayers = new List<LayerInfo>();
            decimal FD = (decimal)D;
            double sigmaGamma = 0;
            // Double.MaxValue (no water table) is past the decimal range, so it is held at
            // decimal.MaxValue, still below every layer.
            decimal DwDecimal = Dw < (double)decimal.MaxValue ? (decimal)Dw : decimal.MaxValue;





            // layerCounter numbers output parts across the whole profile from 1, and
            // diviedLayerCounter restarts for each graphic layer to number its parts. Once
            // isLayerUnderWater is true, it stays true for every deeper part.
            int layerCounter = 1, diviedLayerCounter = 1;
            bool isLayerUnderWater = false;
            decimal diviededLayerThickness = new decimal(0), calculatedLayersThickness = new decimal(0), layerThicknessCounter;
            foreach (LayerInfo layer in GraphicLayers)
            {
                // Layers whose bottom is above D add their full weight and produce no output. A
                // layer whose bottom equals D is not skipped here, but all its sublayers land in
                // the first branch below with the same result.
                if ((decimal)layer.Depth < FD)
                {
                    sigmaGamma += layer.Thickness * layer.Gamma;
                    calculatedLayersThickness += (decimal)layer.Thickness;
                    continue;
                }

                // SublayerCount must be at least 1. Zero gives an infinite or NaN double, and the
                // decimal cast throws OverflowException.
                decimal divedePerThickness = (decimal)(layer.Thickness / layer.SublayerCount);

                // thickness and thicknessCounter hold the top and bottom of the current sublayer,
                // starting from the layer's top at Depth minus Thickness.
                decimal thickness = (decimal)(layer.Depth - layer.Thickness);
                decimal thicknessCounter = thickness + divedePerThickness;

                if ((double)thickness >= Dw)
                    isLayerUnderWater = true;

                diviedLayerCounter = 1;
                // Example: D = 1, Dw = 2.5 and a 0 to 4 layer with 2 sublayers give parts 1 to 2,
                // 2 to 2.5 and 2.5 to 4, titled "n / 1", "n / 2" and "n / 3", with only the last
                // underwater.
                for (int sublayerCounter = 0; sublayerCounter < layer.SublayerCount; sublayerCounter++)
                {
                    if (thicknessCounter <= FD)
                    {
                        // Sublayer wholly above D: only its weight counts.
                        sigmaGamma += (double)divedePerThickness * layer.Gamma;
                        calculatedLayersThickness += divedePerThickness;
                    }
                    else if (FD < thicknessCounter && FD > thickness)
                    {
                        // Sublayer cut by D: the span from the depth reached so far down to D adds
                        // to the weight, and the top moves to D so only the span below D is
                        // output.
                        diviededLayerThickness = FD - calculatedLayersThickness;
                        sigmaGamma += (double)diviededLayerThickness * layer.Gamma;
                        calculatedLayersThickness += diviededLayerThickness;
                        thickness = FD;
                        if ((double)thickness >= Dw)
                            isLayerUnderWater = true;

                        // Water level inside the remaining span: two parts are emitted, the upper
                        // ending at Dw with the current flag and the lower starting at Dw after
                        // the flag is set.
                        if (DwDecimal > thickness && DwDecimal < thicknessCounter)
                        {
                            LayerInfo wetLayer = (LayerInfo)layer.Clone();
                            wetLayer.Thickness = Dw - (double)thickness;
                            wetLayer.Depth = Dw;
                            wetLayer.LayerNo = layerCounter++;
                            wetLayer.LayerNumberTitle = String.Format("{0} / {1}", layer.LayerNo, diviedLayerCounter++);
                            wetLayer.Underwater = isLayerUnderWater;
                            calculatedLayersThickness += (decimal)wetLayer.Thickness;
                            isLayerUnderWater = true;
                            thickness = (decimal)Dw;
                            CalculatedLayers.Add(wetLayer);


                            LayerInfo wetLayer2 = (LayerInfo)layer.Clone();
                            wetLayer2.Thickness = (double)thicknessCounter - wetLayer.Depth;
                            wetLayer2.Depth = wetLayer.Depth + wetLayer2.Thickness;
                            wetLayer2.LayerNo = layerCounter++;
                            wetLayer2.LayerNumberTitle = String.Format("{0} / {1}", layer.LayerNo, diviedLayerCounter++);
                            wetLayer2.Underwater = isLayerUnderWater;
                            calculatedLayersThickness += (decimal)wetLayer2.Thickness;
                            CalculatedLayers.Add(wetLayer2);
                        }
                        else
                        {
                            // No water level inside: one part from the current top to the sublayer
                            // bottom.
                            LayerInfo wetLayer = (LayerInfo)layer.Clone();
                            wetLayer.Thickness = (double)(thicknessCounter - thickness);
                            wetLayer.Depth = (double)thicknessCounter;
                            wetLayer.LayerNo = layerCounter++;
                            wetLayer.LayerNumberTitle = String.Format("{0} / {1}", layer.LayerNo, diviedLayerCounter++);
                            wetLayer.Underwater = isLayerUnderWater;
                            calculatedLayersThickness += (decimal)wetLayer.Thickness;
                            CalculatedLayers.Add(wetLayer);
                        }
                    }
                    else if (thicknessCounter > FD)
                    {
                        // Sublayer wholly below D: the same split at Dw as above when the water
                        // level falls inside it, else one part for the whole sublayer.
                        if (DwDecimal > thickness && DwDecimal < thicknessCounter)
                        {
                            LayerInfo wetLayer = (LayerInfo)layer.Clone();
                            wetLayer.Thickness = Dw - (double)thickness;
                            wetLayer.Depth = Dw;
                            wetLayer.LayerNo = layerCounter++;
                            wetLayer.LayerNumberTitle = String.Format("{0} / {1}", layer.LayerNo, diviedLayerCounter++);
                            wetLayer.Underwater = isLayerUnderWater;


                            calculatedLayersThickness += (decimal)wetLayer.Thickness;
                            isLayerUnderWater = true;
                            thickness = (decimal)Dw;
                            CalculatedLayers.Add(wetLayer);


                            LayerInfo wetLayer2 = (LayerInfo)layer.Clone();
                            wetLayer2.Thickness = (double)thicknessCounter - wetLayer.Depth;
                            wetLayer2.Depth = wetLayer.Depth + wetLayer2.Thickness;
                            wetLayer2.LayerNo = layerCounter++;
                            wetLayer2.LayerNumberTitle = String.Format("{0} / {1}", layer.LayerNo, diviedLayerCounter++);
                            wetLayer2.Underwater = isLayerUnderWater;
                            calculatedLayersThickness += (decimal)wetLayer2.Thickness;
                            CalculatedLayers.Add(wetLayer2);
                        }
                        else
                        {
                            LayerInfo wetLayer = (LayerInfo)layer.Clone();
                            wetLayer.Thickness = (double)(thicknessCounter - thickness);
                            wetLayer.Depth = (double)thicknessCounter;
                            wetLayer.LayerNo = layerCounter++;
                            wetLayer.LayerNumberTitle = String.Format("{0} / {1}", layer.LayerNo, diviedLayerCounter++);
                            wetLayer.Underwater = isLayerUnderWater;
                            calculatedLayersThickness += (decimal)wetLayer.Thickness;
                            CalculatedLayers.Add(wetLayer);
                        }
                    }



                    // Moves on to the next sublayer. Before the last one, the bottom is set to the
                    // layer's Depth exactly, so the last part takes up any remainder left by the
                    // division; with one sublayer the bottom is already Depth.
                    thickness = thicknessCounter;
                    if ((double)thickness >= Dw)
                        isLayerUnderWater = true;
                    thicknessCounter = thickness + divedePerThickness;
                    if (sublayerCounter == layer.SublayerCount - 2)
                        thicknessCounter = (decimal)layer.Depth;
                }
            }





            // Shifts every depth up by D so depths count from D, with thicknesses unchanged.
            // layerThicknessCounter ends as the last part's bottom measured from ground.
            layerThicknessCounter = new decimal(0);
            LayerInfo lastFake = null;
            foreach (LayerInfo layer in CalculatedLayers)
            {
                layerThicknessCounter = (decimal)layer.Depth;
                layer.Depth -= D;
                lastFake = layer;
            }

            // If the profile ends above 1000, a copy of the last part with the same properties,
            // number and title is added, bottoming at 1000 below ground. For example, a last
            // bottom at 10 with D = 1 gives a filler from 9 to 999 measured from D, thickness 990.
            if (layerThicknessCounter < new decimal(1000) && lastFake != null)
            {
                LayerInfo fakeLayer = (LayerInfo)lastFake.Clone();
                fakeLayer.Depth = 1000 - D;
                fakeLayer.Thickness = fakeLayer.Depth - lastFake.Depth;
                CalculatedLayers.Add(fakeLayer);
            }

            // With D at 0 or below there is no soil above to average, so both values are zero, and
            // GammaUF avoids dividing by zero.
            if (D > 0)
            {
                q0 = sigmaGamma * UW;
                GammaUF = sigmaGamma / (D);
                return;
            }

            q0 = 0;
            GammaUF = 0;
        }

        #endregion DataTable

        #region Method
        /// <summary>
        /// Returns Es for a footing: in Manual mode a stored table value, in Graph mode the average
        /// of the Es-depth graph from D down to z below D, and 0 for WeightedAverage or any other
        /// type.
        /// </summary>
        public double GetEsValue(double breadth, double ltoB, double z)
        {
            switch (EsSetting.EsType)
            {
                case Es.Manual:
                    // Manual lookup uses exact double equality, so breadth and ltoB must be values
                    // present in FoundationBreadth_List and LB_List; otherwise IndexOf gives -1
                    // and that index reaches ManualES. Under Terzaghi, LB_List is {1, 10}.
                    int index = FoundationBreadth_List.IndexOf(breadth);
                    int ltobIndex = LB_List.IndexOf(ltoB);
                    return EsSetting.ManualES[index][ltobIndex];
                case Es.Graph:
                    // z becomes a depth from ground. InputGraphES rows are read as (depth, Es)
                    // pairs in ascending depth order, and the trapezoid-rule area from D to z is
                    // divided by the length.
                    z += D;
                    double CalculatedFD = D;
                    double lastThicknessCounter = -1;
                    double lastThicknessRate = 0;
                    double thicknessCounter = 0;
                    double thicknessRate = 0;
                    double integralValue = 0;
                    bool isEnd = false;
                    int esGraphIndex = -1;
                    foreach (double[] esGraphRow in EsSetting.InputGraphES)
                    {
                        esGraphIndex++;
                        if (CalculatedFD >= esGraphRow[0])
                            continue;
                        else
                        {
                            // At the first row below D, the starting Es is the previous row's
                            // value rather than one interpolated at D. This needs a row at or
                            // above D; if the first row is already below D, esGraphIndex - 1 is
                            // -1.
                            if (lastThicknessCounter < 0)
                            {
                                lastThicknessCounter = D;
                                lastThicknessRate = EsSetting.InputGraphES[esGraphIndex - 1][1];
                            }
                            else
                            {
                                lastThicknessCounter = thicknessCounter;
                                lastThicknessRate = thicknessRate;
                            }

                            thicknessCounter = esGraphRow[0];
                            thicknessRate = esGraphRow[1];

                            // A row at or below z ends the walk, and the final segment is then cut
                            // at z by linear interpolation.
                            if (esGraphRow[0] >= z)
                            {
                                isEnd = true;
                                break;
                            }
                            integralValue += (thicknessRate + lastThicknessRate) / 2 * (thicknessCounter - lastThicknessCounter);
                        }
                    }
                    // If the graph ends above z, the last Es carries on unchanged down to z, so
                    // the final segment is a rectangle.
                    if (!isEnd)
                    {
                        lastThicknessRate = thicknessRate;
                        lastThicknessCounter = thicknessCounter;
                        thicknessCounter = z;
                    }

                    // Area of the last, partial segment. Example: D = 1, rows (0, 10), (2, 20),
                    // (4, 40), z = 2: the full segment 1 to 2 gives (10 + 20) / 2 = 15, the
                    // partial 2 to 3 interpolates Es 30 at 3 and adds (20 + 30) / 2 = 25, so Es =
                    // 40 / 2 = 20.
                    integralValue += (lastThicknessRate +
                                        (z - lastThicknessCounter) / (thicknessCounter - lastThicknessCounter) * (thicknessRate - lastThicknessRate) + lastThicknessRate)
                                / 2 * (z - lastThicknessCounter);

                    // z = 0 makes this 0 / 0, which is NaN. With no graph row below D the integral
                    // stays 0, and the result is 0.
                    double esValue = integralValue / (z - D);

                    return esValue;
                case Es.WeightedAverage:
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Reads row sptIndex of the Data.CorrelationGranular text, splitting rows on newline and
        /// trimming carriage returns at either end, and returns fields 1 to 7 by name; field 0 is
        /// not read. Each field is parsed and reprinted with the current culture, so the text must
        /// parse in that culture, and an sptIndex past the last row throws
        /// IndexOutOfRangeException.
        /// </summary>
        public static NameValueCollection CorrelationGranular(int sptIndex)
        {
            string[] data = Data.CorrelationGranular.Split('\n');
            NameValueCollection rst = new NameValueCollection();
            string graphData = data[sptIndex].Trim('\r');

            rst.Add("Nqs", Double.Parse(graphData.Split(',')[1]).ToString());
            rst.Add("SandRelativeDensity", Double.Parse(graphData.Split(',')[2]).ToString());
            rst.Add("SandFrictionAngle", Double.Parse(graphData.Split(',')[3]).ToString());
            rst.Add("SandManualWetUnitWeight", Double.Parse(graphData.Split(',')[4]).ToString());
            rst.Add("SandManualDryUnitWeight", Double.Parse(graphData.Split(',')[5]).ToString());
            rst.Add("CuOfSand", Double.Parse(graphData.Split(',')[6]).ToString());
            rst.Add("Es", Double.Parse(graphData.Split(',')[7]).ToString());

            return rst;
        }

        /// <summary>
        /// Converts a stored value, which the SI branch returns unchanged, into the Metric form: cm
        /// lengths are multiplied by 100, Density is divided by Gravity, Ks by 1000 * Gravity and
        /// Pressure by 10 * Gravity. With Gravity 9.81, a Density of 18 gives 1.835.
        /// </summary>
        public double UnitConvertTo(double inputValue, Unit unit, UnitSystem unitSystem)
        {
            switch (unit)
            {
                case Unit.LengthM:
                    return inputValue;
                case Unit.LengthCmM:
                    switch (unitSystem)
                    {
                        case UnitSystem.SI:
                            return inputValue;
                        case UnitSystem.Metric:
                            return inputValue * 100;
                    }
                    // An unmatched unit system leaves the switch, and the value comes back
                    // unchanged.
                    break;
                case Unit.Density:
                    switch (unitSystem)
                    {
                        case UnitSystem.SI:
                            return inputValue;
                        case UnitSystem.Metric:
                            return inputValue / Gravity;
                    }
                    break;
                case Unit.Ks:
                    switch (unitSystem)
                    {
                        case UnitSystem.SI:
                            return inputValue;
                        case UnitSystem.Metric:
                            return inputValue / (1000 * Gravity);
                    }
                    break;
                case Unit.Angle:
                    return inputValue;
                case Unit.Pressure:
                    switch (unitSystem)
                    {
                        case UnitSystem.SI:
                            return inputValue;
                        case UnitSystem.Metric:
                            return inputValue / (10 * Gravity);
                    }
                    break;
                case Unit.Acceleration:
                    return inputValue;
            }
            return inputValue;
        }

        /// <summary>
        /// Turns a Metric value back into the stored form: Density is multiplied by Gravity,
        /// Pressure by 10 * Gravity, and cm lengths are divided by 100. Units without a case here,
        /// and unmatched systems, come back unchanged.
        /// </summary>
        public double UnitConvertFrom(double inputValue, Unit unit, UnitSystem unitSystem)
        {
            switch (unit)
            {
                case Unit.LengthM:
                    return inputValue;
                case Unit.LengthCmM:
                    switch (unitSystem)
                    {
                        case UnitSystem.SI:
                            return inputValue;
                        case UnitSystem.Metric:
                            return inputValue / 100;
                    }
                    break;
                case Unit.Density:
                    switch (unitSystem)
                    {
                        case UnitSystem.SI:
                            return inputValue;
                        case UnitSystem.Metric:
                            return inputValue * Gravity;
                    }
                    break;
                case Unit.Angle:
                    return inputValue;
                case Unit.Pressure:
                    switch (unitSystem)
                    {
                        case UnitSystem.SI:
                            return inputValue;
                        case UnitSystem.Metric:
                            return inputValue * (10 * Gravity);
                    }
                    break;
                case Unit.Acceleration:
                    return inputValue;
            }
            return inputValue;
        }

        /// <summary>
        /// Display label for a unit in a unit system. LengthM and Acceleration share one label
        /// across systems, and an unmatched pair gives String.Empty.
        /// </summary>
        public String UnitTitle(Unit unit, UnitSystem unitSystem)
        {
            switch (unit)
            {
                case Unit.LengthM:
                    return "m";
                case Unit.LengthCmM:
                    switch (unitSystem)
                    {
                        case UnitSystem.SI:
                            return "m";
                        case UnitSystem.Metric:
                            return "cm";
                    }
                    break;
                case Unit.Density:
                    switch (unitSystem)
                    {
                        case UnitSystem.SI:
                            return "KN/m3";
                        case UnitSystem.Metric:
                            return "t/m3";
                    }
                    break;
                case Unit.Ks:
                    switch (unitSystem)
                    {
                        case UnitSystem.SI:
                            return "KN/m3";
                        case UnitSystem.Metric:
                            return "Kgr/cm3";
                    }
                    break;
                case Unit.Angle:
                    switch (unitSystem)
                    {
                        case UnitSystem.SI:
                            return "°";
                        case UnitSystem.Metric:
                            return "°";
                    }
                    break;
                case Unit.Pressure:
                    switch (unitSystem)
                    {
                        case UnitSystem.SI:
                            return "kPa";
                        case UnitSystem.Metric:
                            return "kg/Cm²";
                    }
                    break;
                case Unit.Acceleration:
                    return "m/s²";
            }
            return String.Empty;
        }
        #endregion Method
        #endregion PUBLIC PROPERTIES

        /// <summary>
        /// Compares member by member: doubles within tolerance through Common.DoubleEquals,
        /// DateTime by calendar date only, layers pairwise in list order, EsSetting by its own
        /// IsEqual, and the other settings with !=. FilePath, UnitSystem, Unmodifiable,
        /// SettlementPrecision and the computed CalculatedLayers, q0 and GammaUF are not compared.
        /// </summary>
        public bool IsEqual(SoilProject soilProject, double tolerance)
        {
            if (Client != soilProject.Client)
                return false;

            if (Comment != soilProject.Comment)
                return false;

            if (!Common.DoubleEquals(D, soilProject.D, tolerance))
                return false;

            if (DateTime.Date != soilProject.DateTime.Date)
                return false;

            if (!Common.DoubleEquals(Dw, soilProject.Dw, tolerance))
                return false;
            if (EffectiveStratumDepth != soilProject.EffectiveStratumDepth)
                return false;
            if (EffectiveStratumDepthCriteria != soilProject.EffectiveStratumDepthCriteria)
                return false;
            if (EffectLocation != soilProject.EffectLocation)
                return false;
            if (ExcavationEffect != soilProject.ExcavationEffect)
                return false;
            if (!Common.DoubleEquals(FactorOfSafty, soilProject.FactorOfSafty, tolerance))
                return false;
            if (FailureType != soilProject.FailureType)
                return false;
            if (FootingType != soilProject.FootingType)
                return false;
            if (!Common.DoubleEquals(Gravity, soilProject.Gravity, tolerance))
                return false;
            if (!Common.DoubleEquals(I, soilProject.I, tolerance))
                return false;
            if (I_CalculationMethod != soilProject.I_CalculationMethod)
                return false;
            if (InfluenceFactor != soilProject.InfluenceFactor)
                return false;
            if (LargeFootingEffect != soilProject.LargeFootingEffect)
                return false;
            if (LoadingEffectInConsolidation != soilProject.LoadingEffectInConsolidation)
                return false;
            if (Location != soilProject.Location)
                return false;
            if (!Common.DoubleEquals(MultipleB, soilProject.MultipleB, tolerance))
                return false;
            if (Pc != soilProject.Pc)
                return false;
            if (ProjectCode != soilProject.ProjectCode)
                return false;
            if (ProjectName != soilProject.ProjectName)
                return false;
            if (Rigidity != soilProject.Rigidity)
                return false;
            if (!Common.DoubleEquals(RigidZ, soilProject.RigidZ, tolerance))
                return false;
            if (ShearFailureMethod != soilProject.ShearFailureMethod)
                return false;
            if (!Common.DoubleEquals(StrengthReductionFactorC, soilProject.StrengthReductionFactorC, tolerance))
                return false;
            if (!Common.DoubleEquals(StrengthReductionFactorPhi, soilProject.StrengthReductionFactorPhi, tolerance))
                return false;
            if (!Common.DoubleEquals(T, soilProject.T, tolerance))
                return false;
            if (!Common.DoubleEquals(UW, soilProject.UW, tolerance))
                return false;

            if (!Common.DoubleEquals(ErEs, soilProject.ErEs, tolerance))
                return false;
            if (!Common.DoubleEquals(StripFactor, soilProject.StripFactor, tolerance))
                return false;
            if (!Common.DoubleEquals(AllowableSettlement, soilProject.AllowableSettlement, tolerance))
                return false;
            if (!Common.DoubleEquals(AllowableSettlementSpread, soilProject.AllowableSettlementSpread, tolerance))
                return false;
            if (!Common.DoubleEquals(AllowableSettlementConinuous, soilProject.AllowableSettlementConinuous, tolerance))
                return false;
            if (!Common.DoubleEquals(AllowableSettlementMat, soilProject.AllowableSettlementMat, tolerance))
                return false;
            if (Approximate_Options != soilProject.Approximate_Options)
                return false;
            if (WaterEffect != soilProject.WaterEffect)
                return false;

            // Counts are checked first so that indexing the other list inside the loop stays in
            // range.
            if (GraphicLayers.Count != soilProject.GraphicLayers.Count)
                return false;
            int i = 0;
            foreach (LayerInfo layerInfo in GraphicLayers)
            {
                if (!layerInfo.IsEqual(soilProject.GraphicLayers[i], tolerance))
                    return false;
                i++;
            }

            // Lists compare as comma-joined text, so order matters and each value must format the
            // same way.
            if (String.Join(",", FoundationBreadth_List) != String.Join(",", soilProject.FoundationBreadth_List))
                return false;

            if (String.Join(",", _LB_List) != String.Join(",", soilProject._LB_List))
                return false;



            if (!EsSetting.IsEqual(soilProject.EsSetting, tolerance))
                return false;

            return true;
        }
    }
}
