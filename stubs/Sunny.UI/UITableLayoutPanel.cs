// Stand-in for Sunny.UI (WinForms theme library): UITableLayoutPanel is a plain TableLayoutPanel
// with a free text tag.
using System.Windows.Forms;

namespace Sunny.UI
{
    public class UITableLayoutPanel : TableLayoutPanel
    {
        public string TagString { get; set; }
    }
}
