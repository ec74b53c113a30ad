using SoilOfficeLibrary.BL;

namespace SoilOfficeLibraryBL.Tests
{
    /// <summary>
    /// Builds projects the way a user's project holds its layers: top down, Depth the bottom of
    /// each layer from the ground surface.
    /// </summary>
    internal static class Projects
    {
        internal static LayerInfo Layer(int no, double top, double bottom, double gamma, double phi, double c, double es, int sublayers)
        {
            return new LayerInfo
            {
                LayerNo = no, Depth = bottom, Thickness = bottom - top,
                Gamma = gamma, Phi_U = phi, c_U = c, Es = es, SublayerCount = sublayers
            };
        }

        /// <summary>
        /// Layer 1 from 0 to 3 m (gamma 18, phi 30, c 10, 3 sublayers), layer 2 from 3 to 8 m
        /// (gamma 19, phi 35, c 0), D 1.5, Dw 4.
        /// </summary>
        internal static SoilProject TwoLayers()
        {
            SoilProject project = new SoilProject(new Profile()) { D = 1.5, Dw = 4, ProjectName = "Two layers" };
            project.GraphicLayers.Add(Layer(1, 0, 3, 18, 30, 10, 10000, 3));
            project.GraphicLayers.Add(Layer(2, 3, 8, 19, 35, 0, 30000, 5));
            foreach (LayerInfo layer in project.GraphicLayers)
                layer.SoilProject = project;
            return project;
        }
    }
}
