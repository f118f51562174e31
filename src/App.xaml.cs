/*
 * Holds one shared Parameter object for the whole application, reading its configuration at
 * startup and writing it back when the application exits.
 */
using NotManualCounter.gui;
using System.Windows;
using NotManualCounter.Parameters;

namespace NotManualCounter;

/// <summary>
/// Interaction logic for App.xaml
/// </summary>
public partial class App : Application
{
    internal static Parameter parameter = new Parameter();

    private void Application_Startup(object sender, StartupEventArgs e)
    {
        parameter.ConfigReader();
    }

    private void Application_Exit(object sender, ExitEventArgs e)
    {
        parameter.ConfigWriter();
    }
}
