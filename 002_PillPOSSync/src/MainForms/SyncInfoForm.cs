using System.Windows.Forms;

namespace Pill.POS.Sync.MainForms
{
    public class SyncInfoForm : Form
    {
    }
}
