// Stand-in for the streaming host's video encoding settings dialog: a plain modal form that
// shows the fields it is given, lets the user change them and writes them back on OK.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using XSplit.ControlLibrary;

namespace SplitMediaLabs.Xsplit.AddinFramework
{
    public class VideoEncodingConfig : Form
    {
        public bool isAdvancedPreset, allowClose = true, abr, cbr, d_cbr;
        public string codec, quality, preset, buffer, twopass, lookahead, spatialaq, temporalaq, bframes, mode, keyint, param;
        public string d_buffer, d_preset, d_quality, d_keyint, d_param, d_mode;

        /// <summary>Called after the dialog has laid out its controls.</summary>
        public Action AfterPositionElements;

        /// <summary>Called after the controls were filled; true when they were reset to the defaults.</summary>
        public Action<bool> AfterInitFields;

        public ComboBoxEx2 cboPreset;
        public ComboBoxEx2 cboResolution;
        public ComboBoxEx2 cboFPS;
        public ComboBoxEx2 cboAspectMode;
        public NumericUpDown numBuffer;
        public NumericUpDown numBuffer2;
        public TextBox txtExtra;
        public TextBox txtQuality;
        public TextBox txtKeyint;
        public CheckBox chkCBR;
        public Label lblAdaptiveBitrate;
        public CheckBox cbAdaptiveBitrate;
        public Button btnReset;
        public Button btnOK;
        public Button btnCancel;
        private TableLayoutPanel tblFields;

        public VideoEncodingConfig()
        {
            InitializeComponent();
        }

        /// <summary>Selects the FPS entry; "" or null is the mixer's own.</summary>
        public void SetFps(string fps)
        {
            cboFPS.SelectedValue = fps ?? "";
            if (cboFPS.SelectedIndex < 0 && cboFPS.Items.Count > 0)
            {
                cboFPS.SelectedIndex = 0;
            }
        }

        public string GetFps()
        {
            return cboFPS.SelectedValue as string ?? "";
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            InitFields(false);
        }

        private void InitFields(bool reset)
        {
            if (reset)
            {
                quality = d_quality;
                preset = d_preset;
                buffer = d_buffer;
                keyint = d_keyint;
                param = d_param;
                cbr = d_cbr;
            }

            var isCbr = "CBR".Equals(mode, StringComparison.OrdinalIgnoreCase);
            cboPreset.Text = preset;
            txtQuality.Text = quality;
            txtQuality.Enabled = !isCbr;
            txtKeyint.Text = keyint;
            decimal value;
            if (decimal.TryParse(buffer, NumberStyles.Number, CultureInfo.InvariantCulture, out value))
            {
                numBuffer.Value = numBuffer2.Value = Math.Min(numBuffer.Maximum, Math.Max(numBuffer.Minimum, value));
            }
            txtExtra.Text = param;
            chkCBR.Checked = cbr;
            chkCBR.Enabled = isCbr;
            cbAdaptiveBitrate.Checked = abr;
            cbAdaptiveBitrate.Enabled = isCbr;

            if (AfterPositionElements != null)
            {
                AfterPositionElements();
            }
            if (AfterInitFields != null)
            {
                AfterInitFields(reset);
            }
        }

        private void btnReset_Click(object sender, EventArgs e)
        {
            InitFields(true);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            quality = txtQuality.Enabled ? txtQuality.Text : quality;
            preset = cboPreset.Text;
            keyint = txtKeyint.Text;
            buffer = numBuffer.Value.ToString("0", CultureInfo.InvariantCulture);
            param = txtExtra.Text;
            cbr = chkCBR.Checked;
            abr = cbAdaptiveBitrate.Checked;
            DialogResult = DialogResult.OK;
        }

        private void AddRow(string caption, Control control)
        {
            var label = new Label { Text = caption, AutoSize = true, Anchor = AnchorStyles.Left };
            control.Dock = DockStyle.Fill;
            tblFields.Controls.Add(label);
            tblFields.Controls.Add(control);
        }

        private void InitializeComponent()
        {
            this.tblFields = new System.Windows.Forms.TableLayoutPanel();
            this.cboPreset = new XSplit.ControlLibrary.ComboBoxEx2();
            this.txtQuality = new System.Windows.Forms.TextBox();
            this.txtKeyint = new System.Windows.Forms.TextBox();
            this.numBuffer = new System.Windows.Forms.NumericUpDown();
            this.numBuffer2 = new System.Windows.Forms.NumericUpDown();
            this.txtExtra = new System.Windows.Forms.TextBox();
            this.chkCBR = new System.Windows.Forms.CheckBox();
            this.lblAdaptiveBitrate = new System.Windows.Forms.Label();
            this.cbAdaptiveBitrate = new System.Windows.Forms.CheckBox();
            this.cboResolution = new XSplit.ControlLibrary.ComboBoxEx2();
            this.cboFPS = new XSplit.ControlLibrary.ComboBoxEx2();
            this.cboAspectMode = new XSplit.ControlLibrary.ComboBoxEx2();
            this.btnReset = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // tblFields
            // 
            this.tblFields.ColumnCount = 2;
            this.tblFields.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 130F));
            this.tblFields.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblFields.Location = new System.Drawing.Point(8, 8);
            this.tblFields.Name = "tblFields";
            this.tblFields.AutoSize = true;
            this.tblFields.Size = new System.Drawing.Size(344, 300);
            // 
            // the fields
            // 
            this.cboPreset.Name = "cboPreset";
            this.cboPreset.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            this.txtQuality.Name = "txtQuality";
            this.txtKeyint.Name = "txtKeyint";
            this.numBuffer.Name = "numBuffer";
            this.numBuffer.Maximum = new decimal(new int[] { 300000, 0, 0, 0 });
            this.numBuffer2.Name = "numBuffer2";
            this.numBuffer2.Maximum = new decimal(new int[] { 300000, 0, 0, 0 });
            this.numBuffer2.Visible = false;
            this.txtExtra.Name = "txtExtra";
            this.chkCBR.Name = "chkCBR";
            this.chkCBR.Text = "Strict CBR";
            this.lblAdaptiveBitrate.Name = "lblAdaptiveBitrate";
            this.lblAdaptiveBitrate.Text = "Adaptive bitrate";
            this.lblAdaptiveBitrate.AutoSize = true;
            this.cbAdaptiveBitrate.Name = "cbAdaptiveBitrate";
            this.cboResolution.Name = "cboResolution";
            this.cboResolution.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboFPS.Name = "cboFPS";
            this.cboFPS.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboAspectMode.Name = "cboAspectMode";
            this.cboAspectMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.AddRow("Preset", this.cboPreset);
            this.AddRow("Quality", this.txtQuality);
            this.AddRow("Keyframes (s)", this.txtKeyint);
            this.AddRow("Buffer (kbit)", this.numBuffer);
            this.AddRow("Extra parameters", this.txtExtra);
            this.AddRow("CBR", this.chkCBR);
            this.tblFields.Controls.Add(this.lblAdaptiveBitrate);
            this.tblFields.Controls.Add(this.cbAdaptiveBitrate);
            this.AddRow("Resolution", this.cboResolution);
            this.AddRow("FPS", this.cboFPS);
            this.AddRow("Aspect mode", this.cboAspectMode);
            // 
            // btnReset
            // 
            this.btnReset.Location = new System.Drawing.Point(8, 318);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new System.Drawing.Size(75, 23);
            this.btnReset.Text = "Defaults";
            this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(196, 318);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(277, 318);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.Text = "Cancel";
            // 
            // VideoEncodingConfig
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.BackColor = System.Drawing.Color.FromArgb(33, 33, 33);
            this.ForeColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(360, 350);
            this.Controls.Add(this.numBuffer2);
            this.Controls.Add(this.tblFields);
            this.Controls.Add(this.btnReset);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "VideoEncodingConfig";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Encoding settings";
            this.ResumeLayout(false);
        }
    }
}
