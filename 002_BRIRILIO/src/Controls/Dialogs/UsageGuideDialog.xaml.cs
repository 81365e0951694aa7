/*
 * Guide window shown over the given owner, with one button that opens the project repository
 * address and one that closes the window.
 */
using System.Diagnostics;
using System.Windows;

namespace BRIRILIO.Controls.Dialogs;

public partial class UsageGuideDialog
{
    private const string RepoUrl = "https://code.example/lighting/rgbmodule";

    public UsageGuideDialog(Window owner)
    {
        InitializeComponent();
        Owner = owner;
    }

    private void OnVisitRepoClick(object sender, RoutedEventArgs e)
    {
        // UseShellExecute hands the address to the shell, which opens it with the default handler
        // instead of trying to run it as a program.
        Process.Start(new ProcessStartInfo { FileName = RepoUrl, UseShellExecute = true });
    }

    private void OnCloseClick(object sender, RoutedEventArgs e)
    {
        Close();
    }
}
