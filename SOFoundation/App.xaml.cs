using System.Windows;
using SOFoundation.UserInterface;

namespace SOFoundation
{
    /// <summary>
    /// Starts the main window with the command line: the path of a project file to open.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            new wdMasterWindow(e.Args).Show();
        }
    }
}
