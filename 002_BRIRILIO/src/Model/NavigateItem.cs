/*
 * Title, free-form data and the control shown for one navigation entry.
 */
using System.Windows.Controls;

namespace BRIRILIO.Model
{
    public class NavigateItem
    {
        public string Title { get; set; }
        public object Data { get; set; }
        public UserControl Control { get; set; }
    }
}
