/*
 * Code-behind for the loading window shown while hardware monitoring starts.
 */
using HandyControl.Controls;

namespace BRIRILIO
{
    public partial class LoadWindow : Window
    {
        public LoadWindow()
        {
            InitializeComponent();
        }
    }
}
