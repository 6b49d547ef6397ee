/*
 * Builds a fixed-size options dialog with one checkbox and two buttons. Each button carries a
 * DialogResult, so a click closes the dialog when it is shown with ShowDialog. The constructor
 * copies the caller's current value into the checkbox, and the property reads the checkbox
 * directly, so the value it returns reflects any unsaved toggling.
 */
using System;
using System.Windows.Forms;

namespace ClassicFilterConverter
{
    /// <summary>
    /// Lets the user choose whether converted filters get carbon default names. The choice is read
    /// by the caller through UseCarbonDefaultFilterNames after OK.
    /// </summary>
    public class SettingsForm : System.Windows.Forms.Form
    {
        private CheckBox useCarbonDefaultFilterNamesCheckBox;
        private Button okButton;
        private Button cancelButton;

        #region Initialize
        public SettingsForm(Boolean useCarbonDefaultFilterNames)
        {
            this.InitializeComponent();

            // Must come after InitializeComponent, which creates the checkbox.
            this.useCarbonDefaultFilterNamesCheckBox.Checked = useCarbonDefaultFilterNames;
        }

        private void InitializeComponent()
        {
            this.useCarbonDefaultFilterNamesCheckBox = new System.Windows.Forms.CheckBox();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // useCarbonDefaultFilterNamesCheckBox
            // 
            this.useCarbonDefaultFilterNamesCheckBox.AutoSize = true;
            this.useCarbonDefaultFilterNamesCheckBox.Location = new System.Drawing.Point(12, 12);
            this.useCarbonDefaultFilterNamesCheckBox.Name = "useCarbonDefaultFilterNamesCheckBox";
            this.useCarbonDefaultFilterNamesCheckBox.TabIndex = 0;
            this.useCarbonDefaultFilterNamesCheckBox.Text = "Draromex Carbon Standard-Filternamen verwenden";
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(176, 48);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 1;
            this.okButton.Text = "OK";
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(257, 48);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 2;
            this.cancelButton.Text = "Abbrechen";
            // 
            // SettingsForm
            // 
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(344, 83);
            this.Controls.Add(this.useCarbonDefaultFilterNamesCheckBox);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SettingsForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Optionen";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        public Boolean UseCarbonDefaultFilterNames
        {
            get { return this.useCarbonDefaultFilterNamesCheckBox.Checked; }
        }
    }
}
