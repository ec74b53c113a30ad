using System;
using System.Xml.Serialization;

namespace SoilOfficeLibrary.BL
{
    /// <summary>
    /// One soil layer of a project. Depth is the bottom of the layer measured from the ground
    /// surface (from the footing base once CalcPressureDistribution has split it).
    /// </summary>
    [Serializable]
    public class LayerInfo : ICloneable
    {
        public double Thickness { get; set; }
        public double Depth { get; set; }
        public double Gamma { get; set; }
        public double Phi_U { get; set; }
        public double c_U { get; set; }
        /// <summary>
        /// Soil modulus in kPa, read when the project's Es type is WeightedAverage.
        /// </summary>
        public double Es { get; set; }
        public int SublayerCount { get; set; }
        public int LayerNo { get; set; }
        public string LayerNumberTitle { get; set; }
        public bool Underwater { get; set; }

        /// <summary>
        /// The owner. Not serialized, or the XML would loop; Load and Clone set it again.
        /// </summary>
        [XmlIgnore]
        public SoilProject SoilProject { get; set; }

        public object Clone()
        {
            return MemberwiseClone();
        }

        public bool IsEqual(LayerInfo layerInfo, double tolerance)
        {
            return Common.DoubleEquals(Thickness, layerInfo.Thickness, tolerance)
                && Common.DoubleEquals(Depth, layerInfo.Depth, tolerance)
                && Common.DoubleEquals(Gamma, layerInfo.Gamma, tolerance)
                && Common.DoubleEquals(Phi_U, layerInfo.Phi_U, tolerance)
                && Common.DoubleEquals(c_U, layerInfo.c_U, tolerance)
                && Common.DoubleEquals(Es, layerInfo.Es, tolerance)
                && SublayerCount == layerInfo.SublayerCount
                && LayerNo == layerInfo.LayerNo
                && LayerNumberTitle == layerInfo.LayerNumberTitle
                && Underwater == layerInfo.Underwater;
        }
    }
}
