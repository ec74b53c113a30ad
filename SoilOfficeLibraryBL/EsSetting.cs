using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SoilOfficeLibrary.BL
{
    /// <summary>
    /// How the soil modulus Es is obtained: typed per breadth and L/B ratio, read from a graph of
    /// (depth, Es) points, or averaged from the layers.
    /// </summary>
    [Serializable]
    public class EsSetting
    {
        public EsSetting()
        {
            InputGraphES = new List<double[]>();
        }

        public Es EsType { get; set; }

        /// <summary>
        /// Indexed [breadth index][L/B index], in the order of the project's lists.
        /// </summary>
        public double[][] ManualES { get; set; }

        /// <summary>
        /// (depth from the ground surface, Es) pairs in increasing depth.
        /// </summary>
        public List<double[]> InputGraphES { get; set; }

        [XmlIgnore]
        public List<double> FoudationBreadthList { get; set; }

        [XmlIgnore]
        public List<double> LBList { get; set; }

        public bool IsEqual(EsSetting esSetting, double tolerance)
        {
            return EsType == esSetting.EsType
                && RowsEqual(ManualES, esSetting.ManualES, tolerance)
                && RowsEqual(InputGraphES?.ToArray(), esSetting.InputGraphES?.ToArray(), tolerance);
        }

        private static bool RowsEqual(double[][] a, double[][] b, double tolerance)
        {
            if (a == null || b == null)
                return a == b;
            if (a.Length != b.Length)
                return false;
            for (int i = 0; i < a.Length; i++)
            {
                if (a[i].Length != b[i].Length)
                    return false;
                for (int j = 0; j < a[i].Length; j++)
                    if (!Common.DoubleEquals(a[i][j], b[i][j], tolerance))
                        return false;
            }
            return true;
        }
    }
}
