using System.IO;

namespace SoilOfficeLibrary.BL
{
    /// <summary>
    /// Data tables shipped inside the library as embedded resources.
    /// </summary>
    internal static class Data
    {
        /// <summary>
        /// The granular-soil correlation table (Data/CorrelationGranular.csv), one line per SPT
        /// index.
        /// </summary>
        internal static string CorrelationGranular
        {
            get
            {
                using (Stream stream = typeof(Data).Assembly.GetManifestResourceStream("SoilOfficeLibrary.BL.Data.CorrelationGranular.csv"))
                using (StreamReader reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
