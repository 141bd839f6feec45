// Stand-in for the streaming host's message box: a small modal form with the standard buttons,
// which returns the button pressed. Tokens given to the token overload are turned into readable
// text here, since the host's string tables are not on these machines.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace XSplit.ControlLibrary
{
    public class frmMessageBox : Form
    {
        private static readonly Dictionary<string, string> Templates = new Dictionary<string, string>
        {
            { "REMOVE_OUTPUT_ENTRY", "Remove the output \"{value}\"? This cannot be undone." },
        };

        private Label _lblMessage;
        private FlowLayoutPanel _pnlButtons;

        public frmMessageBox(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            InitializeComponent();
            Text = caption;
            _lblMessage.Text = text;
            foreach (var result in ButtonsFor(buttons))
            {
                var button = new Button
                {
                    Text = result.ToString(),
                    DialogResult = result,
                    BackColor = SystemColors.ControlDarkDark,
                    ForeColor = Color.White,
                    Name = "btn" + result,
                };
                _pnlButtons.Controls.Add(button);
                // The buttons come from right to left: the last is the affirmative one.
                AcceptButton = button;
                if (CancelButton == null)
                {
                    CancelButton = button;
                }
            }
        }

        /// <summary>The message shown.</summary>
        public string MessageText
        {
            get { return _lblMessage.Text; }
        }

        private void InitializeComponent()
        {
            this._lblMessage = new System.Windows.Forms.Label();
            this._pnlButtons = new System.Windows.Forms.FlowLayoutPanel();
            this.SuspendLayout();
            // 
            // _lblMessage
            // 
            this._lblMessage.Dock = System.Windows.Forms.DockStyle.Fill;
            this._lblMessage.Padding = new System.Windows.Forms.Padding(12);
            this._lblMessage.Name = "_lblMessage";
            // 
            // _pnlButtons
            // 
            this._pnlButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._pnlButtons.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this._pnlButtons.Height = 36;
            this._pnlButtons.Name = "_pnlButtons";
            // 
            // frmMessageBox
            // 
            this.BackColor = System.Drawing.Color.FromArgb(33, 33, 33);
            this.ForeColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(360, 130);
            this.Controls.Add(this._lblMessage);
            this.Controls.Add(this._pnlButtons);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Name = "frmMessageBox";
            this.ResumeLayout(false);
        }

        private static IEnumerable<DialogResult> ButtonsFor(MessageBoxButtons buttons)
        {
            switch (buttons)
            {
                case MessageBoxButtons.OKCancel:
                    return new[] { DialogResult.Cancel, DialogResult.OK };
                case MessageBoxButtons.YesNo:
                    return new[] { DialogResult.No, DialogResult.Yes };
                case MessageBoxButtons.YesNoCancel:
                    return new[] { DialogResult.Cancel, DialogResult.No, DialogResult.Yes };
                case MessageBoxButtons.RetryCancel:
                    return new[] { DialogResult.Cancel, DialogResult.Retry };
                case MessageBoxButtons.AbortRetryIgnore:
                    return new[] { DialogResult.Ignore, DialogResult.Retry, DialogResult.Abort };
                default:
                    return new[] { DialogResult.OK };
            }
        }

        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            using (var box = new frmMessageBox(text, caption, buttons, icon))
            {
                return owner == null ? box.ShowDialog() : box.ShowDialog(owner);
            }
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return Show(null, text, caption, buttons, icon);
        }

        /// <summary>Shows the text of a token, with "name=value" pairs (joined by '&amp;', values escaped as URI data) put in its {name} places.</summary>
        public static DialogResult Show(IWin32Window owner, string token, string caption, string parameters, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            string text;
            if (!Templates.TryGetValue(token, out text))
            {
                text = token;
            }

            foreach (var pair in (parameters ?? "").Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = pair.Split(new[] { '=' }, 2);
                text = text.Replace("{" + parts[0] + "}", parts.Length > 1 ? Uri.UnescapeDataString(parts[1]) : "");
            }

            return Show(owner, text, caption, buttons, icon);
        }
    }
}
