/*
 * Checks the results of Assay against relations that must hold among them. Each test builds a
 * SoilProject, usually the two-layer one from Projects, and passes it to Run. Run fills an Assay
 * from a breadth and a length-to-breadth ratio, then calls CalcZ and after it CalcShear. The tests
 * then compare the outputs: the allowable stress against shear and settlement, a frictionless clay
 * against a closed form, flexible against rigid footings, the cut made by a rigid layer, and how
 * settlement scales with Es.
 */
using System;
using System.Collections.Generic;
using SoilOfficeLibrary.BL;
using Xunit;

namespace SoilOfficeLibraryBL.Tests
{
    public class AssayTests
    {
        /// <summary>
        /// Builds, computes and returns an Assay as the bearing-capacity screen does.
        /// </summary>
        private static Assay Run(SoilProject project, double breadth, double ratio, ShearFailureMethod method)
        {
            // Length is ratio times breadth, so breadth 2 and ratio 2 give length 4. The shape
            // follows the ratio: exactly 1 gives Square, at or above the project's StripFactor
            // gives Strip, and anything between gives Rectangular. With StripFactor 10, ratio 2 is
            // Rectangular and ratio 10 is Strip.
            Assay sample = new Assay
            {
                Project = project,
                Breadth = breadth,
                Length = ratio * breadth,
                Shape = ratio == 1.0 ? Shape.Square : (ratio >= project.StripFactor ? Shape.Strip : Shape.Rectangular)
            };
            sample.CalcZ();
            sample.CalcShear(method);
            return sample;
        }

        [Fact]
        public void AllowableStressIsTheSmallerOfShearAndSettlementAndKsFollowsFromIt()
        {
            SoilProject project = Projects.TwoLayers();
            // Keeps ratio 2 below the strip limit, so the footing here is Rectangular.
            project.StripFactor = 10;

            Assay sample = Run(project, 2, 2, ShearFailureMethod.Terzaghi);

            Assert.True(sample.Q_sh_all > 0 && sample.SettlementQ > 0);
            // Exact equality: Q_Allowable must be the very value of the smaller of the two, with
            // no rounding drift from recomputing it.
            Assert.Equal(Math.Min(sample.Q_sh_all, sample.SettlementQ), sample.Q_Allowable);
            // SettlementQ is the stress whose computed settlement equals the project's
            // AllowableSettlement, checked to 12 decimals.
            Assert.Equal(project.AllowableSettlement, sample.CalculateSettlement(sample.SettlementQ), 12);
            // KS_Center is the allowable stress divided by the centre settlement under that
            // stress.
            Assert.Equal(sample.Q_Allowable / sample.S_QAllowable_Center, sample.KS_Center, 6);
        }

        /// <summary>
        /// The factor expected by method and shape. Ratio 10 reaches StripFactor 10 and gives a
        /// strip, and ratio 1 gives a square. Terzaghi expects 5.712 for a strip and 1.3 times that
        /// for a square. Navy_1986 expects 5.142 for a strip and 5.142 + 1 for a square.
        /// </summary>
        [Theory]
        [InlineData(ShearFailureMethod.Terzaghi, 10.0, 5.712)]
        [InlineData(ShearFailureMethod.Terzaghi, 1.0, 1.3 * 5.712)]
        [InlineData(ShearFailureMethod.Navy_1986, 10.0, 5.142)]
        [InlineData(ShearFailureMethod.Navy_1986, 1.0, 5.142 + 1)]
        public void ClayWithNoFrictionCarriesCohesionTimesNcPlusTheOverburden(ShearFailureMethod method, double ratio, double scNc)
        {
            // One clay layer from 0 to 10 m with phi 0, c 50 and gamma 18. Factor of safety 1
            // makes Q_sh_all the unreduced value, and D 1 makes the overburden 18 × 1.
            SoilProject project = new SoilProject(new Profile()) { D = 1, FactorOfSafty = 1, StripFactor = 10 };
            project.GraphicLayers.Add(Projects.Layer(1, 0, 10, 18, 0, 50, 20000, 2));

            Assay sample = Run(project, 2, ratio, method);

            // Expected is factor × c + gamma × D; a Terzaghi strip gives 5.712 × 50 + 18 = 303.6.
            // Precision 0 compares the two after rounding to whole numbers.
            Assert.Equal(scNc * 50 + 18, sample.Q_sh_all, 0);
        }

        [Fact]
        public void AFlexibleFootingSettlesMostAtItsCentreAndARigidOneByOneValue()
        {
            SoilProject project = Projects.TwoLayers();
            Assay flexible = Run(project, 2, 2, ShearFailureMethod.Terzaghi);
            Assert.True(flexible.S_QAllowable_Center > flexible.S_QAllowable_Corner);
            // Ks is stress over settlement, so more settlement at the centre puts KS_Center lowest
            // and KS_Corner highest.
            Assert.True(flexible.KS_Center < flexible.KS_Average && flexible.KS_Average < flexible.KS_Corner);

            // Same project with only Rigidity changed, so any difference between the two runs
            // comes from it.
            project.Rigidity = Rigidity.Rigid;
            Assay rigid = Run(project, 2, 2, ShearFailureMethod.Terzaghi);
            Assert.Equal(rigid.S_QAllowable_Center, rigid.S_QAllowable_Corner);
            Assert.Equal(rigid.KS_Center, rigid.KS_Average);
            // The rigid footing's single Ks must lie above the flexible footing's centre value.
            Assert.True(rigid.KS_Center > flexible.KS_Center);
        }

        [Fact]
        public void ARigidLayerCutsTheDepthOverWhichSettlementIsSummed()
        {
            SoilProject project = Projects.TwoLayers();
            // Both layers now have the same Es, so the change between the two runs comes only from
            // RigidZ.
            project.GraphicLayers[1].Es = project.GraphicLayers[0].Es;
            // Square footing of breadth 2 under a stress of 100, with no rigid layer set.
            double deep = Run(project, 2, 1, ShearFailureMethod.Terzaghi).CalculateSettlement(100);

            project.RigidZ = 1;
            double shallow = Run(project, 2, 1, ShearFailureMethod.Terzaghi).CalculateSettlement(100);

            Assert.True(shallow < deep);
        }

        [Theory]
        [InlineData(Es.Manual)]
        [InlineData(Es.Graph)]
        [InlineData(Es.WeightedAverage)]
        public void DoublingEsHalvesTheSettlement(Es esType)
        {
            // Index 0 holds the settlement with the original stiffness, and index 1 holds it with
            // every Es source doubled.
            double[] settlements = new double[2];
            for (int factor = 1; factor <= 2; factor++)
            {
                SoilProject project = Projects.TwoLayers();
                project.ShearFailureMethod = ShearFailureMethod.Navy_1986;
                // One breadth and one ratio, so the manual table is a single cell.
                project.FoundationBreadth_List = new List<double> { 2 };
                project.LB_List = new List<double> { 1 };
                project.EsSetting.EsType = esType;
                // Each of the three Es sources is scaled by factor: the manual cell, both graph
                // points and every layer's Es. Whichever source EsType selects is therefore
                // doubled.
                project.EsSetting.ManualES = new[] { new double[] { 15000.0 * factor } };
                project.EsSetting.InputGraphES.Add(new double[] { 0, 10000.0 * factor });
                project.EsSetting.InputGraphES.Add(new double[] { 8, 30000.0 * factor });
                foreach (LayerInfo layer in project.GraphicLayers)
                    layer.Es *= factor;

                settlements[factor - 1] = Run(project, 2, 1, ShearFailureMethod.Navy_1986).CalculateSettlement(100);
            }

            Assert.True(settlements[0] > 0);
            // Settlement must fall by exactly half, to 12 decimals, that is, scale inversely with
            // Es. The check above keeps two zero settlements from passing.
            Assert.Equal(settlements[0] / 2, settlements[1], 12);
        }
    }
}
