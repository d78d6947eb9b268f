using ClientHook.Properties;
using System;
using System.Windows.Forms;

namespace ClientHook.Views
{
    /// <summary>
    /// Shows the settings of the add-in and stores them when the user confirms.
    /// </summary>
    public partial class SettingsView : Form
    {
        public SettingsView()
        {
            InitializeComponent();
            defaultZipPathTextBox.Text = Settings.Default.DefaultZipPath;
            defaultImportPathTextBox.Text = Settings.Default.DefaultImportPath;
            usingAnticollisionFileCheckBox.Checked = Settings.Default.UsingAnticollisionFile;
            anticollisionFileExtTextBox.Text = Settings.Default.AnticollisionFileExt;
            directFromFileCheckBox.Checked = Settings.Default.DirectFromFile;
        }

        /// <summary>
        /// Stores the values shown, saves them and closes the view.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            Settings.Default.DefaultZipPath = defaultZipPathTextBox.Text;
            Settings.Default.DefaultImportPath = defaultImportPathTextBox.Text;
            Settings.Default.UsingAnticollisionFile = usingAnticollisionFileCheckBox.Checked;
            Settings.Default.AnticollisionFileExt = anticollisionFileExtTextBox.Text;
            Settings.Default.DirectFromFile = directFromFileCheckBox.Checked;
            Settings.Default.Save();
            Close();
        }

        /// <summary>
        /// Closes the view without storing anything.
        /// </summary>
        private void cancelButton_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
