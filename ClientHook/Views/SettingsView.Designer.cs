namespace ClientHook.Views
{
    partial class SettingsView
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.defaultZipPathLabel = new System.Windows.Forms.Label();
            this.defaultZipPathTextBox = new System.Windows.Forms.TextBox();
            this.defaultImportPathLabel = new System.Windows.Forms.Label();
            this.defaultImportPathTextBox = new System.Windows.Forms.TextBox();
            this.usingAnticollisionFileCheckBox = new System.Windows.Forms.CheckBox();
            this.anticollisionFileExtLabel = new System.Windows.Forms.Label();
            this.anticollisionFileExtTextBox = new System.Windows.Forms.TextBox();
            this.directFromFileCheckBox = new System.Windows.Forms.CheckBox();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // defaultZipPathLabel
            // 
            this.defaultZipPathLabel.AutoSize = true;
            this.defaultZipPathLabel.Location = new System.Drawing.Point(12, 15);
            this.defaultZipPathLabel.Name = "defaultZipPathLabel";
            this.defaultZipPathLabel.Text = "Default ZIP folder";
            // 
            // defaultZipPathTextBox
            // 
            this.defaultZipPathTextBox.Location = new System.Drawing.Point(180, 12);
            this.defaultZipPathTextBox.Name = "defaultZipPathTextBox";
            this.defaultZipPathTextBox.Size = new System.Drawing.Size(300, 20);
            this.defaultZipPathTextBox.TabIndex = 0;
            // 
            // defaultImportPathLabel
            // 
            this.defaultImportPathLabel.AutoSize = true;
            this.defaultImportPathLabel.Location = new System.Drawing.Point(12, 41);
            this.defaultImportPathLabel.Name = "defaultImportPathLabel";
            this.defaultImportPathLabel.Text = "Default import folder";
            // 
            // defaultImportPathTextBox
            // 
            this.defaultImportPathTextBox.Location = new System.Drawing.Point(180, 38);
            this.defaultImportPathTextBox.Name = "defaultImportPathTextBox";
            this.defaultImportPathTextBox.Size = new System.Drawing.Size(300, 20);
            this.defaultImportPathTextBox.TabIndex = 1;
            // 
            // usingAnticollisionFileCheckBox
            // 
            this.usingAnticollisionFileCheckBox.AutoSize = true;
            this.usingAnticollisionFileCheckBox.Location = new System.Drawing.Point(12, 66);
            this.usingAnticollisionFileCheckBox.Name = "usingAnticollisionFileCheckBox";
            this.usingAnticollisionFileCheckBox.TabIndex = 2;
            this.usingAnticollisionFileCheckBox.Text = "Use anticollision files";
            // 
            // anticollisionFileExtLabel
            // 
            this.anticollisionFileExtLabel.AutoSize = true;
            this.anticollisionFileExtLabel.Location = new System.Drawing.Point(12, 95);
            this.anticollisionFileExtLabel.Name = "anticollisionFileExtLabel";
            this.anticollisionFileExtLabel.Text = "Anticollision file extension";
            // 
            // anticollisionFileExtTextBox
            // 
            this.anticollisionFileExtTextBox.Location = new System.Drawing.Point(180, 92);
            this.anticollisionFileExtTextBox.Name = "anticollisionFileExtTextBox";
            this.anticollisionFileExtTextBox.Size = new System.Drawing.Size(100, 20);
            this.anticollisionFileExtTextBox.TabIndex = 3;
            // 
            // directFromFileCheckBox
            // 
            this.directFromFileCheckBox.AutoSize = true;
            this.directFromFileCheckBox.Location = new System.Drawing.Point(12, 120);
            this.directFromFileCheckBox.Name = "directFromFileCheckBox";
            this.directFromFileCheckBox.TabIndex = 4;
            this.directFromFileCheckBox.Text = "Read profiles directly from file";
            // 
            // okButton
            // 
            this.okButton.Location = new System.Drawing.Point(324, 152);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 5;
            this.okButton.Text = "OK";
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Location = new System.Drawing.Point(405, 152);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 6;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // SettingsView
            // 
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(492, 187);
            this.Controls.Add(this.defaultZipPathLabel);
            this.Controls.Add(this.defaultZipPathTextBox);
            this.Controls.Add(this.defaultImportPathLabel);
            this.Controls.Add(this.defaultImportPathTextBox);
            this.Controls.Add(this.usingAnticollisionFileCheckBox);
            this.Controls.Add(this.anticollisionFileExtLabel);
            this.Controls.Add(this.anticollisionFileExtTextBox);
            this.Controls.Add(this.directFromFileCheckBox);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SettingsView";
            this.Text = "Settings";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label defaultZipPathLabel;
        private System.Windows.Forms.TextBox defaultZipPathTextBox;
        private System.Windows.Forms.Label defaultImportPathLabel;
        private System.Windows.Forms.TextBox defaultImportPathTextBox;
        private System.Windows.Forms.CheckBox usingAnticollisionFileCheckBox;
        private System.Windows.Forms.Label anticollisionFileExtLabel;
        private System.Windows.Forms.TextBox anticollisionFileExtTextBox;
        private System.Windows.Forms.CheckBox directFromFileCheckBox;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button cancelButton;
    }
}
