/*
 * Asks for a user name and password in a small modal form and hands them to a check delegate
 * supplied by the owning CustomRtmpProps. Enter runs the check, and the form closes with OK only
 * when the check returns true; Cancel or Escape closes it with Cancel.
 */
using System;
using System.Windows.Forms;
using XSplit.ControlLibrary;

namespace SplitMediaLabs.Xsplit.AddIn
{
    /// <summary>
    /// Asks for the channel's user name and password; closes with OK once the check accepts them.
    /// </summary>
    public class AuthPopup : Form
    {
        private readonly CustomRtmpProps _parent;
        private readonly CheckCredentialsDelegate _checkCredentials;

        internal AuthPopup(CustomRtmpProps parent, CheckCredentialsDelegate checkCredentials)
        {
            _parent = parent;
            _checkCredentials = checkCredentials;
            InitializeComponent();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The user name is trimmed, but the password is passed exactly as typed, so spaces in
            // it count.
            if (_checkCredentials(txtUsername.Text.Trim(), txtPassword.Text))
            {
                DialogResult = DialogResult.OK;
                Close();
                return;
            }

            // On refusal the form stays open and the parent shows the error, using the English
            // fallback when its text table lacks the token. Focus then goes to the user name if it
            // is blank, otherwise to the password.
            _parent.ShowError(this,
                _parent.GetLocalizedText("msgCredentialsRequired", "Please enter both the user name and the password."),
                _parent.GetLocalizedText("titleCredentials", "Channel credentials"));
            (txtUsername.Text.Trim().Length == 0 ? txtUsername : txtPassword).Focus();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.lblUsername = new System.Windows.Forms.Label();
            this.txtUsername = new XSplit.ControlLibrary.BorderlessTextField();
            this.lblPassword = new System.Windows.Forms.Label();
            this.txtPassword = new XSplit.ControlLibrary.BorderlessTextField();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblUsername
            // 
            this.lblUsername.BackColor = System.Drawing.Color.Black;
            this.lblUsername.Location = new System.Drawing.Point(12, 15);
            this.lblUsername.Name = "lblUsername";
            this.lblUsername.Size = new System.Drawing.Size(80, 21);
            this.lblUsername.TabIndex = 0;
            this.lblUsername.Text = "User name";
            this.lblUsername.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // txtUsername
            // 
            this.txtUsername.BackColor = System.Drawing.SystemColors.Window;
            this.txtUsername.Location = new System.Drawing.Point(92, 15);
            this.txtUsername.Name = "txtUsername";
            this.txtUsername.Size = new System.Drawing.Size(180, 21);
            this.txtUsername.TabIndex = 1;
            // 
            // lblPassword
            // 
            this.lblPassword.BackColor = System.Drawing.Color.Black;
            this.lblPassword.Location = new System.Drawing.Point(12, 42);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(80, 21);
            this.lblPassword.TabIndex = 2;
            this.lblPassword.Text = "Password";
            this.lblPassword.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // txtPassword
            // 
            this.txtPassword.BackColor = System.Drawing.SystemColors.Window;
            this.txtPassword.Location = new System.Drawing.Point(92, 42);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new System.Drawing.Size(180, 21);
            this.txtPassword.TabIndex = 3;
            // 
            // btnOK
            // 
            this.btnOK.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.btnOK.ForeColor = System.Drawing.Color.White;
            this.btnOK.Location = new System.Drawing.Point(116, 75);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = false;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.ForeColor = System.Drawing.Color.White;
            this.btnCancel.Location = new System.Drawing.Point(197, 75);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = false;
            // 
            // AuthPopup
            // 
            this.AcceptButton = this.btnOK;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(33)))), ((int)(((byte)(33)))), ((int)(((byte)(33)))));
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(284, 110);
            this.Controls.Add(this.lblUsername);
            this.Controls.Add(this.txtUsername);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.ForeColor = System.Drawing.Color.White;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AuthPopup";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Channel credentials";
            this.ResumeLayout(false);
        }

        #endregion

        private System.ComponentModel.IContainer components = null;
        Label lblUsername;
        BorderlessTextField txtUsername;
        Label lblPassword;
        BorderlessTextField txtPassword;
        Button btnOK;
        Button btnCancel;
    }
}
