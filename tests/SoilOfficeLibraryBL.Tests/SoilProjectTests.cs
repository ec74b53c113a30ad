/*
 * Tests SoilProject as a whole: building from a Profile, saving to and loading from a file,
 * cloning, comparing with IsEqual, reading Es from the manual table and from a graph, the granular
 * correlation table and unit conversion. Several tests check the links a project keeps among its
 * parts. Each layer's SoilProject must point at the project that holds it. FoundationBreadth_List
 * must be the same list object as EsSetting.FoudationBreadthList, both after Load and after Clone.
 * The file tests write to a fresh name in the temp folder and delete it in finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SoilOfficeLibrary.BL;
using Xunit;

namespace SoilOfficeLibraryBL.Tests
{
    public class SoilProjectTests
    {
        [Fact]
        public void NewProjectTakesTheProfileDefaultsAndANullProfileBecomesANewOne()
        {
            Profile profile = new Profile();
            SoilProject fromProfile = new SoilProject(profile);
            // The cast selects the constructor that takes a Profile when the argument is null.
            SoilProject fromNull = new SoilProject((Profile)null);

            Assert.Equal(9.81, fromProfile.Gravity);
            Assert.Contains(1.0, fromProfile.LB_List);
            Assert.Equal(profile.FoundationBreadthList, fromProfile.FoundationBreadth_List);
            // Equal items but a separate list, so editing the project's list leaves the profile's
            // list unchanged.
            Assert.NotSame(profile.FoundationBreadthList, fromProfile.FoundationBreadth_List);
            // A null profile must give the same project as a new default Profile, within 1e-9.
            Assert.True(fromNull.IsEqual(fromProfile, 1e-9));
        }

        [Fact]
        public void SaveThenLoadGivesAnEqualProjectWithItsPath()
        {
            SoilProject project = Projects.TwoLayers();
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".sof");
            try
            {
                project.Save(path);
                SoilProject loaded = SoilProject.Load(path);

                // IsEqual compares values within the tolerance, so a loaded copy can equal the
                // saved project.
                Assert.True(loaded.IsEqual(project, 1e-9));
                Assert.Equal(path, loaded.FilePath);
                // After loading, the layers point back at the loaded project.
                Assert.Same(loaded, loaded.GraphicLayers[1].SoilProject);
                // After loading, the breadth list is shared with EsSetting as a single object.
                Assert.Same(loaded.FoundationBreadth_List, loaded.EsSetting.FoudationBreadthList);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void LoadOfAMissingPathIsNullAndOfADamagedFileThrows()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".sof");
            // A missing file yields null, not an exception.
            Assert.Null(SoilProject.Load(path));

            Projects.TwoLayers().Save(path);
            try
            {
                byte[] bytes = File.ReadAllBytes(path);
                // Flips the lowest bit of the middle byte. ThrowsAny passes for any exception
                // type, so Load only has to fail with some exception.
                bytes[bytes.Length / 2] ^= 0x01;
                File.WriteAllBytes(path, bytes);
                Assert.ThrowsAny<Exception>(() => SoilProject.Load(path));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void CloneIsAnEqualCopyWhoseLayersPointAtTheCopy()
        {
            SoilProject project = Projects.TwoLayers();
            SoilProject copy = (SoilProject)project.Clone();

            Assert.True(copy.IsEqual(project, 1e-9));
            // The layers are new objects, not shared with the source project.
            Assert.NotSame(project.GraphicLayers[0], copy.GraphicLayers[0]);
            Assert.All(copy.GraphicLayers, layer => Assert.Same(copy, layer.SoilProject));
            Assert.Same(copy.FoundationBreadth_List, copy.EsSetting.FoudationBreadthList);
        }

        [Fact]
        public void IsEqualSeesOneChangedValue()
        {
            SoilProject project = Projects.TwoLayers();
            SoilProject other = Projects.TwoLayers();
            Assert.True(project.IsEqual(other, 1e-9));

            // A single layer's phi changed by 1 (35 to 36) must make the two projects unequal.
            other.GraphicLayers[1].Phi_U = 36;
            Assert.False(project.IsEqual(other, 1e-9));
        }

        [Fact]
        public void GetEsValueReadsTheManualTableByBreadthAndRatio()
        {
            SoilProject project = Projects.TwoLayers();
            project.ShearFailureMethod = ShearFailureMethod.Navy_1986;
            project.LB_List = new List<double> { 1, 2 };
            project.FoundationBreadth_List = new List<double> { 1, 2 };
            project.EsSetting.EsType = Es.Manual;
            // With both lists {1, 2}, a first argument of 2 and a second of 1 read row 1, column
            // 0, giving 300. A first argument of 1 and a second of 2 read row 0, column 1, giving
            // 200.
            project.EsSetting.ManualES = new[] { new double[] { 100, 200 }, new double[] { 300, 400 } };

            Assert.Equal(300, project.GetEsValue(2, 1, 0.5));
            Assert.Equal(200, project.GetEsValue(1, 2, 0.5));
        }

        [Fact]
        public void GetEsValueAveragesTheGraphFromTheFootingBaseDownToZ()
        {
            SoilProject project = Projects.TwoLayers();
            project.D = 1;
            project.EsSetting.EsType = Es.Graph;
            project.EsSetting.InputGraphES.Add(new double[] { 0, 10000 });
            project.EsSetting.InputGraphES.Add(new double[] { 5, 30000 });

            // Es starts at D with the value of the point above D (10000) and runs linearly to 30000
            // at 5 m: 20000 at 3 m, so the mean from 1 m to 3 m is 15000.
            Assert.Equal(15000, project.GetEsValue(1, 1, 2), 6);
        }

        [Fact]
        public void CorrelationGranularReadsOneRowOfTheTable()
        {
            // Argument 4 selects one row, returned as name-to-text pairs: Nqs 10,
            // SandFrictionAngle 30 and Es 12500 are among its 7 entries.
            var row = SoilProject.CorrelationGranular(4);

            Assert.Equal(10, double.Parse(row["Nqs"]));
            Assert.Equal(30, double.Parse(row["SandFrictionAngle"]));
            Assert.Equal(12500, double.Parse(row["Es"]));
            Assert.Equal(7, row.Count);
        }

        [Fact]
        public void UnitsConvertToAndFromMetricForPressureAndLength()
        {
            SoilProject project = new SoilProject(new Profile());

            // Converting pressure to Metric divides by 98.1, so 100 becomes about 1.019, and
            // converting from Metric multiplies back. Both are checked to 9 decimals.
            Assert.Equal(100 / 98.1, project.UnitConvertTo(100, Unit.Pressure, UnitSystem.Metric), 9);
            Assert.Equal(100, project.UnitConvertFrom(100 / 98.1, Unit.Pressure, UnitSystem.Metric), 9);
            // Compared exactly, so the capital C in the title matters.
            Assert.Equal("kg/Cm²", project.UnitTitle(Unit.Pressure, UnitSystem.Metric));
            // Converting length to Metric multiplies by 100, so 0.025 becomes 2.5 cm, and
            // converting from Metric divides back.
            Assert.Equal(2.5, project.UnitConvertTo(0.025, Unit.Length, UnitSystem.Metric), 9);
            Assert.Equal(0.025, project.UnitConvertFrom(2.5, Unit.Length, UnitSystem.Metric), 9);
            Assert.Equal("cm", project.UnitTitle(Unit.Length, UnitSystem.Metric));
        }
    }
}
