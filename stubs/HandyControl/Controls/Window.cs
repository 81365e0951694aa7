// Stand-in for HandyControl: the window the program's windows derive from; it follows the skin.
namespace HandyControl.Controls;

public class Window : System.Windows.Window
{
    public Window()
    {
        SetResourceReference(BackgroundProperty, "RegionBrush");
        SetResourceReference(ForegroundProperty, "PrimaryTextBrush");
    }
}
