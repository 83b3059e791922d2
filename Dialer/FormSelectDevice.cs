using System;
using System.Windows.Forms;

namespace Dialer
{
    /// <summary>
    /// The "Spárovaná zařízení" dialog: the devices found, the paired one preselected.
    /// </summary>
    public partial class FormSelectDevice : Form
    {
        public FormSelectDevice()
        {
            InitializeComponent();
        }

        public void AddDevice(String Name)
        {
            listBoxDevices.Items.Add(Name);
        }

        public void SelectDevice(int Index)
        {
            listBoxDevices.SelectedIndex = Index;
        }

        // The chosen name; the preselected one when the dialog closes without a new choice.
        public String SelDevName
        {
            get { return listBoxDevices.SelectedIndex < 0 ? "" : listBoxDevices.SelectedItem.ToString(); }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
