/*
 * Tests SoilProject's table of averaged parameters and its Es read from a graph. Cell finds the
 * table row whose Parameter column holds the given name and parses the chosen column as a number.
 * It throws ArgumentException carrying the name when no row matches.
 */
using System.Data;
using SoilOfficeLibrary.BL;
using Xunit;

namespace SoilOfficeLibraryBL.Tests
{
    public class AverageOfParameterTests
    {
        private static double Cell(DataTable table, string row, int column)
        {
            foreach (DataRow dataRow in table.Rows)
                if ((string)dataRow["Parameter"] == row)
                    return double.Parse(dataRow[column].ToString());
            throw new System.ArgumentException(row);
        }

        [Fact]
        public void EachRowHoldsItsOwnQuantity()
        {
            SoilProject project = Projects.TwoLayers();
            project.FoundationBreadth_List = new System.Collections.Generic.List<double> { 1 };
            project.CalcAverageOfParameter();
            DataTable table = project.AverageOfParameterTable;

            // With breadth 1, the averages equal layer 1's own gamma 18, phi 30 and c 10, each in
            // its own row.
            Assert.Equal(18, Cell(table, "Gamma_m", 1), 6);
            Assert.Equal(30, Cell(table, "Phi_m", 1), 6);
            Assert.Equal(10, Cell(table, "c_m", 1), 6);
            // 0.5 × tan 60° ≈ 0.866, which is half of breadth 1 times tan(45° + 30°/2) for phi 30.
            Assert.Equal(0.5 * System.Math.Tan(System.Math.PI / 3), Cell(table, "Facing Surface", 1), 6);
            Assert.Equal(1, Cell(table, "W", 1), 6);
        }

        [Fact]
        public void WithNoWaterTableTheLayersAreSplitAndAveraged()
        {
            SoilProject project = Projects.TwoLayers();
            // Dw at double.MaxValue puts the water table beyond any depth, so no calculated layer
            // may be under water.
            project.Dw = double.MaxValue;
            project.FoundationBreadth_List = new System.Collections.Generic.List<double> { 1 };

            // The table is read without calling CalcAverageOfParameter first; the test expects the
            // property itself to give a filled table.
            DataTable table = project.AverageOfParameterTable;

            Assert.Equal(18, Cell(table, "Gamma_m", 1), 6);
            Assert.DoesNotContain(project.CalculatedLayers, layer => layer.Underwater);
            // Layer 1 below D 1.5: 0.5 m of its second sublayer and its third; then layer 2's five
            // sublayers and the closing layer down to 1000 m.
            Assert.Equal(8, project.CalculatedLayers.Count);
        }
    }

    public class GetEsValueGraphTests
    {
        [Fact]
        public void AGraphPointExactlyAtZEndsTheIntegration()
        {
            SoilProject project = Projects.TwoLayers();
            project.D = 1;
            project.EsSetting.EsType = Es.Graph;
            project.EsSetting.InputGraphES.Add(new double[] { 0, 10000 });
            project.EsSetting.InputGraphES.Add(new double[] { 3, 20000 });

            // D 1 and a third argument of 2 end the range at 3 m, exactly on the second point. Es
            // runs from 10000 at D to 20000 at 3 m, so the mean is 15000.
            Assert.Equal(15000, project.GetEsValue(1, 1, 2), 6);
        }
    }
}
