using System;
using SoilOfficeLibrary.BL;

// Builds a two-layer project, saves it as the .sof file the program opens, reads it back and
// prints, for each breadth and L/B ratio, the allowable stresses the bearing-capacity screen
// charts (kPa).
if (args.Length != 1)
{
    Console.Error.WriteLine("usage: BearingCapacityExample <project.sof>");
    return 1;
}

SoilProject project = new SoilProject(new Profile())
{
    ProjectName = "Two-layer example",
    D = 1.5,
    Dw = 4,
    StripFactor = 10
};
project.GraphicLayers.Add(new LayerInfo { LayerNo = 1, Thickness = 3, Depth = 3, Gamma = 18, Phi_U = 30, c_U = 10, Es = 10000, SublayerCount = 3 });
project.GraphicLayers.Add(new LayerInfo { LayerNo = 2, Thickness = 5, Depth = 8, Gamma = 19, Phi_U = 35, c_U = 0, Es = 30000, SublayerCount = 5 });
project.Save(args[0]);

SoilProject loaded = SoilProject.Load(args[0]);
Console.WriteLine("{0}: {1}, method {2}", loaded.FilePath, loaded.ProjectName, loaded.ShearFailureMethod);
Console.WriteLine("B [m]  L/B  Q_sh_all  SettlementQ  Q_Allowable");
foreach (double ratio in loaded.LB_List)
{
    loaded.CalcAverageOfParameter();
    foreach (double breadth in loaded.FoundationBreadth_List)
    {
        Assay sample = new Assay
        {
            Project = loaded,
            Breadth = breadth,
            Length = ratio * breadth,
            Shape = ratio == 1.0 ? Shape.Square : (ratio >= loaded.StripFactor ? Shape.Strip : Shape.Rectangular)
        };
        sample.CalcZ();
        sample.CalcShear(loaded.ShearFailureMethod);
        Console.WriteLine("{0,5} {1,4} {2,9:F1} {3,12:F1} {4,12:F1}", breadth, ratio, sample.Q_sh_all, sample.SettlementQ, sample.Q_Allowable);
    }
}
return 0;
