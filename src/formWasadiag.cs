/*
 * Runs a step-by-step WASAPI exclusive-mode format check and shows the results in a form. Pressing
 * Test calls StartTest, which greys a 24-cell grid of sample rates by bit depths, logs system,
 * memory and device details, and starts timerSequence. Each tick probes one rate and depth pair
 * through Wasapi.CheckSoundCardFormat, colours its cell, logs a line and records any failure in
 * uQualityLevel through PushQualityLevel. After the 24th pair, timerResult fires once,
 * GetQualityLevel reduces the recorded failures to one of four verdicts, and both buttons are
 * re-enabled. The log can then be copied to the clipboard as plain text.
 */
namespace Valvinex {
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    public class formWasadiag : Form {
        /// <summary>
        /// Status codes that results from the Wasapi and Kernel calls are compared against. The
        /// three AUDCLNT_ codes and E_INVALIDARG decide the colour and log text of a format cell,
        /// and E_NOTFOUND and REGDB_E_CLASSNOTREG pick the message shown when device lookup fails.
        /// </summary>
        const uint STATUS_SUCCESS = 0;
        const uint AUDCLNT_E_BUFFER_SIZE_NOT_ALIGNED = 0x88890019;
        const uint AUDCLNT_E_UNSUPPORTED_FORMAT = 0x88890008;
        const uint AUDCLNT_E_ENDPOINT_CREATE_FAILED = 0x8889000F;
        const uint E_INVALIDARG = 0x80070057;
        const uint E_NOTFOUND = 0x80070490;
        const uint REGDB_E_CLASSNOTREG = 0x80040154;

        /// <summary>
        /// Container that owns both timers, so the Dispose override below also disposes them along
        /// with the form.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label BorderLeft;
        private System.Windows.Forms.Label BorderBottom;
        private System.Windows.Forms.Label labelTitle;
        private System.Windows.Forms.Label line1;
        private System.Windows.Forms.Label line2;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.Button btnTest;
        private System.Windows.Forms.TextBox txtInfo;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        /// <summary>
        /// One of 24 grid cells. timerSequence_Tick maps each one to the rate and depth its name
        /// starts with: label4416 is 44100 Hz at 16 bit, and label38432 is 384000 Hz at 32 bit.
        /// </summary>
        private System.Windows.Forms.Label label4416;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label4424;
        private System.Windows.Forms.Label label4432;
        private System.Windows.Forms.Button btnToClipboard;
        private System.Windows.Forms.Label label4816;
        private System.Windows.Forms.Label label4824;
        private System.Windows.Forms.Label label4832;
        private System.Windows.Forms.Label label8816;
        private System.Windows.Forms.Label label8824;
        private System.Windows.Forms.Label label8832;
        private System.Windows.Forms.Label label9616;
        private System.Windows.Forms.Label label9624;
        private System.Windows.Forms.Label label9632;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Timer timerSequence;
        private System.Windows.Forms.Label label17616;
        private System.Windows.Forms.Label label17624;
        private System.Windows.Forms.Label label17632;
        private System.Windows.Forms.Label label19216;
        private System.Windows.Forms.Label label19224;
        private System.Windows.Forms.Label label19232;
        private System.Windows.Forms.Label label35216;
        private System.Windows.Forms.Label label35224;
        private System.Windows.Forms.Label label35232;
        private System.Windows.Forms.Label label38416;
        private System.Windows.Forms.Label label38424;
        private System.Windows.Forms.Label label38432;
        private System.Windows.Forms.ListView listLog;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.Timer timerResult;

        /// <summary>
        /// Step counter for timerSequence_Tick. StartTest sets it to 1, each tick adds one, and
        /// step 24 is the last pair, which hands over to timerResult.
        /// </summary>
        private uint uSequence;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. Rows go from 44100 Hz at y=141 down to 384000 Hz at y=336, and the
        /// columns at x=149, 173 and 197 hold 16, 24 and 32 bit. Both timers tick every 280 ms, and
        /// the clipboard button starts disabled until a test has finished.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(formWasadiag));
            this.BorderLeft = new System.Windows.Forms.Label();
            this.BorderBottom = new System.Windows.Forms.Label();
            this.labelTitle = new System.Windows.Forms.Label();
            this.line1 = new System.Windows.Forms.Label();
            this.line2 = new System.Windows.Forms.Label();
            this.buttonClose = new System.Windows.Forms.Button();
            this.btnTest = new System.Windows.Forms.Button();
            this.txtInfo = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label4416 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.label4424 = new System.Windows.Forms.Label();
            this.label4432 = new System.Windows.Forms.Label();
            this.btnToClipboard = new System.Windows.Forms.Button();
            this.label4816 = new System.Windows.Forms.Label();
            this.label4824 = new System.Windows.Forms.Label();
            this.label4832 = new System.Windows.Forms.Label();
            this.label8816 = new System.Windows.Forms.Label();
            this.label8824 = new System.Windows.Forms.Label();
            this.label8832 = new System.Windows.Forms.Label();
            this.label9616 = new System.Windows.Forms.Label();
            this.label9624 = new System.Windows.Forms.Label();
            this.label9632 = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.timerSequence = new System.Windows.Forms.Timer(this.components);
            this.label17616 = new System.Windows.Forms.Label();
            this.label17624 = new System.Windows.Forms.Label();
            this.label17632 = new System.Windows.Forms.Label();
            this.label19216 = new System.Windows.Forms.Label();
            this.label19224 = new System.Windows.Forms.Label();
            this.label19232 = new System.Windows.Forms.Label();
            this.label35216 = new System.Windows.Forms.Label();
            this.label35224 = new System.Windows.Forms.Label();
            this.label35232 = new System.Windows.Forms.Label();
            this.label38416 = new System.Windows.Forms.Label();
            this.label38424 = new System.Windows.Forms.Label();
            this.label38432 = new System.Windows.Forms.Label();
            this.listLog = new System.Windows.Forms.ListView();
            this.columnHeader1 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.timerResult = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            this.BorderLeft.BackColor = System.Drawing.Color.FromArgb(((byte)(178)), ((byte)(163)), ((byte)(112)));
            this.BorderLeft.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.BorderLeft.Location = new System.Drawing.Point(0, 0);
            this.BorderLeft.Name = "BorderLeft";
            this.BorderLeft.Size = new System.Drawing.Size(47, 434);
            this.BorderLeft.TabIndex = 65;
            this.BorderBottom.BackColor = System.Drawing.Color.FromArgb(((byte)(163)), ((byte)(149)), ((byte)(103)));
            this.BorderBottom.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.BorderBottom.Location = new System.Drawing.Point(0, 435);
            this.BorderBottom.Name = "BorderBottom";
            this.BorderBottom.Size = new System.Drawing.Size(657, 59);
            this.BorderBottom.TabIndex = 66;
            this.labelTitle.AutoSize = true;
            this.labelTitle.BackColor = System.Drawing.SystemColors.Window;
            this.labelTitle.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.labelTitle.Font = new System.Drawing.Font("Corbel", 24f);
            this.labelTitle.Location = new System.Drawing.Point(91, 20);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(545, 39);
            this.labelTitle.TabIndex = 67;
            this.labelTitle.Text = "Wasapi Exclusive Playback audio format";
            this.line1.BackColor = System.Drawing.Color.FromArgb(((byte)(160)), ((byte)(160)), ((byte)(160)));
            this.line1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.line1.Location = new System.Drawing.Point(73, 74);
            this.line1.Name = "line1";
            this.line1.Size = new System.Drawing.Size(552, 1);
            this.line1.TabIndex = 68;
            this.line2.BackColor = System.Drawing.Color.FromArgb(((byte)(160)), ((byte)(160)), ((byte)(160)));
            this.line2.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.line2.Location = new System.Drawing.Point(73, 369);
            this.line2.Name = "line2";
            this.line2.Size = new System.Drawing.Size(552, 1);
            this.line2.TabIndex = 72;
            this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonClose.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonClose.Location = new System.Drawing.Point(511, 387);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(109, 31);
            this.buttonClose.TabIndex = 2;
            this.buttonClose.Text = "&Close";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            this.btnTest.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnTest.Location = new System.Drawing.Point(77, 387);
            this.btnTest.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnTest.Name = "btnTest";
            this.btnTest.Size = new System.Drawing.Size(109, 31);
            this.btnTest.TabIndex = 0;
            this.btnTest.Text = "&Test";
            this.btnTest.UseVisualStyleBackColor = true;
            this.btnTest.Click += new System.EventHandler(this.btnTest_Click);
            this.txtInfo.BackColor = System.Drawing.SystemColors.Window;
            this.txtInfo.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtInfo.Font = new System.Drawing.Font("Arial", 12f, System.Drawing.FontStyle.Bold);
            this.txtInfo.ForeColor = System.Drawing.Color.Black;
            this.txtInfo.Location = new System.Drawing.Point(149, 88);
            this.txtInfo.Name = "txtInfo";
            this.txtInfo.ReadOnly = true;
            this.txtInfo.Size = new System.Drawing.Size(471, 19);
            this.txtInfo.TabIndex = 4;
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Arial", 11.25f);
            this.label1.Location = new System.Drawing.Point(91, 141);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(48, 17);
            this.label1.TabIndex = 74;
            this.label1.Text = "44100";
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Arial", 11.25f);
            this.label2.Location = new System.Drawing.Point(91, 166);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(48, 17);
            this.label2.TabIndex = 75;
            this.label2.Text = "48000";
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Arial", 11.25f);
            this.label3.Location = new System.Drawing.Point(91, 198);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(48, 17);
            this.label3.TabIndex = 76;
            this.label3.Text = "88200";
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Arial", 11.25f);
            this.label4.Location = new System.Drawing.Point(91, 223);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(48, 17);
            this.label4.TabIndex = 77;
            this.label4.Text = "96000";
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Arial", 11.25f);
            this.label5.Location = new System.Drawing.Point(82, 258);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(56, 17);
            this.label5.TabIndex = 78;
            this.label5.Text = "176400";
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("Arial", 11.25f);
            this.label6.Location = new System.Drawing.Point(82, 283);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(56, 17);
            this.label6.TabIndex = 79;
            this.label6.Text = "192000";
            this.label7.AutoSize = true;
            this.label7.Font = new System.Drawing.Font("Arial", 11.25f);
            this.label7.Location = new System.Drawing.Point(82, 311);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(56, 17);
            this.label7.TabIndex = 80;
            this.label7.Text = "352800";
            this.label8.AutoSize = true;
            this.label8.Font = new System.Drawing.Font("Arial", 11.25f);
            this.label8.Location = new System.Drawing.Point(82, 336);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(56, 17);
            this.label8.TabIndex = 81;
            this.label8.Text = "384000";
            this.label4416.BackColor = System.Drawing.Color.FromArgb(((byte)(244)), ((byte)(244)), ((byte)(244)));
            this.label4416.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label4416.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label4416.Location = new System.Drawing.Point(149, 141);
            this.label4416.Name = "label4416";
            this.label4416.Size = new System.Drawing.Size(18, 18);
            this.label4416.TabIndex = 82;
            this.label4416.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.label10.AutoSize = true;
            this.label10.Font = new System.Drawing.Font("Lucida Console", 9.75f);
            this.label10.Location = new System.Drawing.Point(147, 122);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(23, 13);
            this.label10.TabIndex = 83;
            this.label10.Text = "16";
            this.label10.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.label11.AutoSize = true;
            this.label11.Font = new System.Drawing.Font("Lucida Console", 9.75f);
            this.label11.Location = new System.Drawing.Point(172, 122);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(23, 13);
            this.label11.TabIndex = 85;
            this.label11.Text = "24";
            this.label11.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.label13.AutoSize = true;
            this.label13.Font = new System.Drawing.Font("Lucida Console", 9.75f);
            this.label13.Location = new System.Drawing.Point(196, 122);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(23, 13);
            this.label13.TabIndex = 87;
            this.label13.Text = "32";
            this.label13.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.label4424.BackColor = System.Drawing.Color.FromArgb(((byte)(244)), ((byte)(244)), ((byte)(244)));
            this.label4424.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label4424.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label4424.Location = new System.Drawing.Point(173, 141);
            this.label4424.Name = "label4424";
            this.label4424.Size = new System.Drawing.Size(18, 18);
            this.label4424.TabIndex = 88;
            this.label4432.BackColor = System.Drawing.Color.FromArgb(((byte)(244)), ((byte)(244)), ((byte)(244)));
            this.label4432.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label4432.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label4432.Location = new System.Drawing.Point(197, 141);
            this.label4432.Name = "label4432";
            this.label4432.Size = new System.Drawing.Size(18, 18);
            this.label4432.TabIndex = 89;
            this.btnToClipboard.Enabled = false;
            this.btnToClipboard.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnToClipboard.Location = new System.Drawing.Point(216, 387);
            this.btnToClipboard.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnToClipboard.Name = "btnToClipboard";
            this.btnToClipboard.Size = new System.Drawing.Size(266, 31);
            this.btnToClipboard.TabIndex = 1;
            this.btnToClipboard.Text = "Co&py result to clipboard";
            this.btnToClipboard.UseVisualStyleBackColor = true;
            this.btnToClipboard.Click += new System.EventHandler(this.btnToClipboard_Click);
            this.label4816.BackColor = System.Drawing.Color.FromArgb(((byte)(244)), ((byte)(244)), ((byte)(244)));
            this.label4816.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label4816.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label4816.Location = new System.Drawing.Point(149, 166);
            this.label4816.Name = "label4816";
            this.label4816.Size = new System.Drawing.Size(18, 18);
            this.label4816.TabIndex = 91;
            this.label4824.BackColor = System.Drawing.Color.FromArgb(((byte)(244)), ((byte)(244)), ((byte)(244)));
            this.label4824.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label4824.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label4824.Location = new System.Drawing.Point(173, 166);
            this.label4824.Name = "label4824";
            this.label4824.Size = new System.Drawing.Size(18, 18);
            this.label4824.TabIndex = 92;
            this.label4832.BackColor = System.Drawing.Color.FromArgb(((byte)(244)), ((byte)(244)), ((byte)(244)));
            this.label4832.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label4832.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label4832.Location = new System.Drawing.Point(197, 166);
            this.label4832.Name = "label4832";
            this.label4832.Size = new System.Drawing.Size(18, 18);
            this.label4832.TabIndex = 93;
            this.label8816.BackColor = System.Drawing.Color.FromArgb(((byte)(244)), ((byte)(244)), ((byte)(244)));
            this.label8816.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label8816.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label8816.Location = new System.Drawing.Point(149, 198);
            this.label8816.Name = "label8816";
            this.label8816.Size = new System.Drawing.Size(18, 18);
            this.label8816.TabIndex = 94;
            this.label8824.BackColor = System.Drawing.Color.FromArgb(((byte)(244)), ((byte)(244)), ((byte)(244)));
            this.label8824.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label8824.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label8824.Location = new System.Drawing.Point(173, 198);
            this.label8824.Name = "label8824";
            this.label8824.Size = new System.Drawing.Size(18, 18);
            this.label8824.TabIndex = 95;
            this.label8832.BackColor = System.Drawing.Color.FromArgb(((byte)(244)), ((byte)(244)), ((byte)(244)));
            this.label8832.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label8832.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label8832.Location = new System.Drawing.Point(197, 198);
            this.label8832.Name = "label8832";
            this.label8832.Size = new System.Drawing.Size(18, 18);
            this.label8832.TabIndex = 96;
            this.label9616.BackColor = System.Drawing.Color.FromArgb(((byte)(244)), ((byte)(244)), ((byte)(244)));
            this.label9616.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label9616.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label9616.Location = new System.Drawing.Point(149, 223);
            this.label9616.Name = "label9616";
            this.label9616.Size = new System.Drawing.Size(18, 18);
            this.label9616.TabIndex = 97;
            this.label9624.BackColor = System.Drawing.Color.FromArgb(((byte)(244)), ((byte)(244)), ((byte)(244)));
            this.label9624.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label9624.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label9624.Location = new System.Drawing.Point(173, 223);
            this.label9624.Name = "label9624";
            this.label9624.Size = new System.Drawing.Size(18, 18);
            this.label9624.TabIndex = 98;
            this.label9632.BackColor = System.Drawing.Color.FromArgb(((byte)(244)), ((byte)(244)), ((byte)(244)));
            this.label9632.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label9632.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label9632.Location = new System.Drawing.Point(197, 223);
            this.label9632.Name = "label9632";
            this.label9632.Size = new System.Drawing.Size(18, 18);
            this.label9632.TabIndex = 99;
            this.label16.AutoSize = true;
            this.label16.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label16.Location = new System.Drawing.Point(91, 88);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(52, 19);
            this.label16.TabIndex = 3;
            this.label16.Text = "&device";
            this.timerSequence.Interval = 280;
            this.timerSequence.Tick += new System.EventHandler(this.timerSequence_Tick);
            this.label17616.BackColor = System.Drawing.Color.FromArgb(((byte)(244)), ((byte)(244)), ((byte)(244)));
            this.label17616.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label17616.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label17616.Location = new System.Drawing.Point(149, 258);
            this.label17616.Name = "label17616";
            this.label17616.Size = new System.Drawing.Size(18, 18);
            this.label17616.TabIndex = 102;
            this.label17624.BackColor = System.Drawing.Color.FromArgb(((byte)(244)), ((byte)(244)), ((byte)(244)));
            this.label17624.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label17624.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label17624.Location = new System.Drawing.Point(173, 258);
            this.label17624.Name = "label17624";
            this.label17624.Size = new System.Drawing.Size(18, 18);
            this.label17624.TabIndex = 103;
            this.label17632.BackColor = System.Drawing.Color.FromArgb(((byte)(244)), ((byte)(244)), ((byte)(244)));
            this.label17632.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label17632.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label17632.Location = new System.Drawing.Point(197, 258);
            this.label17632.Name = "label17632";
            this.label17632.Size = new System.Drawing.Size(18, 18);
            this.label17632.TabIndex = 104;
            this.label19216.BackColor = System.Drawing.Color.FromArgb(((byte)(244)), ((byte)(244)), ((byte)(244)));
            this.label19216.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label19216.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label19216.Location = new System.Drawing.Point(149, 283);
            this.label19216.Name = "label19216";
            this.label19216.Size = new System.Drawing.Size(18, 18);
            this.label19216.TabIndex = 105;
            this.label19224.BackColor = System.Drawing.Color.FromArgb(((byte)(244)), ((byte)(244)), ((byte)(244)));
            this.label19224.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label19224.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label19224.Location = new System.Drawing.Point(173, 283);
            this.label19224.Name = "label19224";
            this.label19224.Size = new System.Drawing.Size(18, 18);
            this.label19224.TabIndex = 106;
            this.label19232.BackColor = System.Drawing.Color.FromArgb(((byte)(244)), ((byte)(244)), ((byte)(244)));
            this.label19232.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label19232.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label19232.Location = new System.Drawing.Point(197, 283);
            this.label19232.Name = "label19232";
            this.label19232.Size = new System.Drawing.Size(18, 18);
            this.label19232.TabIndex = 107;
            this.label35216.BackColor = System.Drawing.Color.FromArgb(((byte)(244)), ((byte)(244)), ((byte)(244)));
            this.label35216.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label35216.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label35216.Location = new System.Drawing.Point(149, 311);
            this.label35216.Name = "label35216";
            this.label35216.Size = new System.Drawing.Size(18, 18);
            this.label35216.TabIndex = 108;
            this.label35224.BackColor = System.Drawing.Color.FromArgb(((byte)(244)), ((byte)(244)), ((byte)(244)));
            this.label35224.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label35224.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label35224.Location = new System.Drawing.Point(173, 311);
            this.label35224.Name = "label35224";
            this.label35224.Size = new System.Drawing.Size(18, 18);
            this.label35224.TabIndex = 109;
            this.label35232.BackColor = System.Drawing.Color.FromArgb(((byte)(244)), ((byte)(244)), ((byte)(244)));
            this.label35232.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label35232.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label35232.Location = new System.Drawing.Point(197, 311);
            this.label35232.Name = "label35232";
            this.label35232.Size = new System.Drawing.Size(18, 18);
            this.label35232.TabIndex = 110;
            this.label38416.BackColor = System.Drawing.Color.FromArgb(((byte)(244)), ((byte)(244)), ((byte)(244)));
            this.label38416.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label38416.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label38416.Location = new System.Drawing.Point(149, 336);
            this.label38416.Name = "label38416";
            this.label38416.Size = new System.Drawing.Size(18, 18);
            this.label38416.TabIndex = 111;
            this.label38424.BackColor = System.Drawing.Color.FromArgb(((byte)(244)), ((byte)(244)), ((byte)(244)));
            this.label38424.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label38424.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label38424.Location = new System.Drawing.Point(173, 336);
            this.label38424.Name = "label38424";
            this.label38424.Size = new System.Drawing.Size(18, 18);
            this.label38424.TabIndex = 112;
            this.label38432.BackColor = System.Drawing.Color.FromArgb(((byte)(244)), ((byte)(244)), ((byte)(244)));
            this.label38432.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label38432.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label38432.Location = new System.Drawing.Point(197, 336);
            this.label38432.Name = "label38432";
            this.label38432.Size = new System.Drawing.Size(18, 18);
            this.label38432.TabIndex = 113;
            this.listLog.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});

            this.listLog.Font = new System.Drawing.Font("Lucida Console", 9.75f);
            this.listLog.FullRowSelect = true;
            this.listLog.Location = new System.Drawing.Point(226, 116);
            this.listLog.Name = "listLog";
            this.listLog.Size = new System.Drawing.Size(394, 240);
            this.listLog.TabIndex = 114;
            this.listLog.UseCompatibleStateImageBehavior = false;
            this.listLog.View = System.Windows.Forms.View.Details;
            this.columnHeader1.Text = "Test result";
            this.columnHeader1.Width = 600;
            this.timerResult.Interval = 280;
            this.timerResult.Tick += new System.EventHandler(this.timerResult_Tick);
            this.AutoScaleDimensions = new System.Drawing.SizeF(9f, 19f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(657, 493);
            this.Controls.Add(this.listLog);
            this.Controls.Add(this.label38432);
            this.Controls.Add(this.label38424);
            this.Controls.Add(this.label38416);
            this.Controls.Add(this.label35232);
            this.Controls.Add(this.label35224);
            this.Controls.Add(this.label35216);
            this.Controls.Add(this.label19232);
            this.Controls.Add(this.label19224);
            this.Controls.Add(this.label19216);
            this.Controls.Add(this.label17632);
            this.Controls.Add(this.label17624);
            this.Controls.Add(this.label17616);
            this.Controls.Add(this.label16);
            this.Controls.Add(this.label9632);
            this.Controls.Add(this.label9624);
            this.Controls.Add(this.label9616);
            this.Controls.Add(this.label8832);
            this.Controls.Add(this.label8824);
            this.Controls.Add(this.label8816);
            this.Controls.Add(this.label4832);
            this.Controls.Add(this.label4824);
            this.Controls.Add(this.label4816);
            this.Controls.Add(this.btnToClipboard);
            this.Controls.Add(this.label4432);
            this.Controls.Add(this.label4424);
            this.Controls.Add(this.label13);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.label4416);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtInfo);
            this.Controls.Add(this.line2);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.btnTest);
            this.Controls.Add(this.line1);
            this.Controls.Add(this.labelTitle);
            this.Controls.Add(this.BorderBottom);
            this.Controls.Add(this.BorderLeft);
            this.Font = new System.Drawing.Font("Corbel", 12f);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximizeBox = false;
            this.Name = "formWasapiDiag";
            this.Text = "Wasapi diagnostic";
            this.Load += new System.EventHandler(this.formWasadiag_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public formWasadiag() {
            InitializeComponent();
        }

        /// <summary>
        /// If Corbel is not installed, the Font created for it reports a substitute family name. In
        /// that case the form and its title fall back to Verdana at smaller sizes. The two border
        /// bands then take their colours from the user's skin through UserConfig.GetSkinColor.
        /// </summary>
        private void formWasadiag_Load(object sender, EventArgs e) {
            if (Font.Name != "Corbel") {
                string s = "Verdana";
                this.Font = new System.Drawing.Font(s, 10);
                labelTitle.Font = new System.Drawing.Font(s, 20);
            }
            BorderLeft.BackColor = UserConfig.GetSkinColor(SkinColor.MenuBackground);
            BorderBottom.BackColor = UserConfig.GetSkinColor(SkinColor.BoxColor);
        }

        private void buttonClose_Click(object sender, EventArgs e) {
            Close();
        }

        private void btnTest_Click(object sender, EventArgs e) {
            StartTest();
        }

        /// <summary>
        /// Adds one line to the log and scrolls to it. n is read before the add, so it is the index
        /// of the new item.
        /// </summary>
        private void Log(string Text) {
            int n;
            n = listLog.Items.Count;
            listLog.Items.Add(Text);
            listLog.EnsureVisible(n);
        }

        /// <summary>
        /// Maps the endpoint form factor number from Wasapi.GetCapability to text, in the order of
        /// the Windows Core Audio EndpointFormFactor values 0 to 9. Any other number gives
        /// "Unknown". The return value is always STATUS_SUCCESS.
        /// </summary>
        private uint GetFormFactorDescription(int FormFactor, out string Description) {
            switch (FormFactor) {
                case 0:
                    Description = "Remote network device";
                    break;
                case 1:
                    Description = "Speakers";
                    break;
                case 2:
                    Description = "Line level";
                    break;
                case 3:
                    Description = "Headphones";
                    break;
                case 4:
                    Description = "Microphone";
                    break;
                case 5:
                    Description = "Headset";
                    break;
                case 6:
                    Description = "Handset";
                    break;
                case 7:
                    Description = "Unknown digital passthrough";
                    break;
                case 8:
                    Description = "SPDIF";
                    break;
                case 9:
                    Description = "Digital audio display device";
                    break;
                default:
                    Description = "Unknown";
                    break;
            }
            return STATUS_SUCCESS;
        }

        /// <summary>
        /// Resets the grid and log, then gathers everything logged before the format probes start.
        /// Both buttons stay disabled until timerResult_Tick finishes, or until the early return
        /// below runs.
        /// </summary>
        private void StartTest() {
            uint NTstatus;
            Color c;

            btnTest.Enabled = false;
            btnToClipboard.Enabled = false;
            c = Color.FromArgb(224, 224, 224);
            label4416.BackColor = c;
            label4424.BackColor = c;
            label4432.BackColor = c;
            label4816.BackColor = c;
            label4824.BackColor = c;
            label4832.BackColor = c;
            label8816.BackColor = c;
            label8824.BackColor = c;
            label8832.BackColor = c;
            label9616.BackColor = c;
            label9624.BackColor = c;
            label9632.BackColor = c;
            label17616.BackColor = c;
            label17624.BackColor = c;
            label17632.BackColor = c;
            label19216.BackColor = c;
            label19224.BackColor = c;
            label19232.BackColor = c;
            label35216.BackColor = c;
            label35224.BackColor = c;
            label35232.BackColor = c;
            label38416.BackColor = c;
            label38424.BackColor = c;
            label38432.BackColor = c;
            listLog.Items.Clear();

            string strDeviceDescription;
            string strDriverDescription;
            string strEnumerator;

            // Device lookup is the only call here whose status can stop the run. The date,
            // version, memory, capability and format calls further down are logged whatever they
            // return.
            NTstatus = Wasapi.GetDeviceInfo(out strDeviceDescription, out strDriverDescription, out strEnumerator);

            switch (NTstatus) {
                case STATUS_SUCCESS:
                    break;
                case REGDB_E_CLASSNOTREG:
                    Log("WASAPI is not supported by this operating system.");
                    Log(string.Empty);
                    Log("Error: 0x" + NTstatus.ToString("X8"));
                    break;
                case E_NOTFOUND:
                    Log("No audio output device is installed.");
                    Log("Insert the 3.5mm jack into the audio output,");
                    Log("or install an USB sound card.");
                    Log(string.Empty);
                    Log("Error: 0x" + NTstatus.ToString("X8"));
                    break;
                default:
                    Log("Unspecified error: 0x" + NTstatus.ToString("X8"));
                    break;
            }

            // On failure, both buttons are enabled again so the user can retry or copy the error
            // lines just logged. The timers never start in this case.
            if (NTstatus != STATUS_SUCCESS) {
                btnTest.Enabled = true;
                btnToClipboard.Enabled = true;
                return;
            }

            int CurrentYear;
            int CurrentMonth;
            int CurrentDay;
            int CurrentHour;
            int CurrentMinute;
            int CurrentSecond;

            // The time is labelled UTC. The date is written day first, and the hour has no zero
            // padding: 5 past 9 reads "9:05:00".
            NTstatus = Kernel.GetSystemTime(out CurrentDay, out CurrentMonth, out CurrentYear, out CurrentHour, out CurrentMinute, out CurrentSecond);
            Log("Date (DD/MM/YYYY): "
                + CurrentDay.ToString("00")
                + '/'
                + CurrentMonth.ToString("00")
                + '/'
                + CurrentYear.ToString("0000")
                + " "
                + CurrentHour.ToString()
                + ':'
                + CurrentMinute.ToString("00")
                + ":"
                + CurrentSecond.ToString("00")
                + " UTC");

            uint MajorVersion;
            uint MinorVersion;
            uint BuildNumber;
            uint CSDVersion;
            string szMajorVersion;

            NTstatus = Kernel.NtGetVersionFromPeb(out MajorVersion, out MinorVersion, out BuildNumber, out CSDVersion);
            // A CSDVersion value above 1 switches the label to "Windows Server"; 0 or 1 keeps
            // "Windows".
            if (CSDVersion > 1) {
                szMajorVersion = "Windows Server ";
            } else {
                szMajorVersion = "Windows ";
            }
            Log("Operating system: " + szMajorVersion + MajorVersion.ToString() + '.' + MinorVersion.ToString() + " build " + BuildNumber.ToString());

            uint NumberOfPhysicalPages;
            uint NumberOfAvailablePages;
            uint PageSize;
            Double dMemory;

            NTstatus = Kernel.QueryMemoryInformation(out NumberOfPhysicalPages, out NumberOfAvailablePages, out PageSize);

            Log(string.Empty);
            Log("Memory information:");

            Log("Number of physical pages: " + NumberOfPhysicalPages.ToString());
            // The page count is converted to double before the multiply, so the byte count cannot
            // overflow uint. For example, 4,194,304 pages × 4096 bytes is 17,179,869,184, which
            // divided by 1024³ gives "16.00GB".
            dMemory = NumberOfPhysicalPages;
            dMemory = dMemory * PageSize;
            dMemory = dMemory / 1024 / 1024 / 1024;
            Log("Installed memory: " + dMemory.ToString("0.00") + "GB");

            Log("Number of available pages: " + NumberOfAvailablePages.ToString());
            dMemory = NumberOfAvailablePages;
            dMemory = dMemory * PageSize;
            dMemory = dMemory / 1024 / 1024 / 1024;
            Log("Available memory: " + dMemory.ToString("0.00") + "GB");

            Log(string.Empty);
            Log("------------");
            Log(string.Empty);

            txtInfo.Text = strDeviceDescription;
            Log("Playback device description: " + strDeviceDescription);
            Log(string.Empty);

            Log("Driver description: " + strDriverDescription);
            Log("Enumerator: " + strEnumerator);

            int IsEventModeSupported;
            int FormFactor;
            string strFormFactorDescription;
            int nSamplesPerSec;
            int wBitsPerSample;
            int nChannels;

            NTstatus = Wasapi.GetCapability(out IsEventModeSupported, out FormFactor);
            NTstatus = GetFormFactorDescription(FormFactor, out strFormFactorDescription);
            Log("Form factor: " + strFormFactorDescription);
            
            switch (IsEventModeSupported) {
                case 1:
                    Log("Supports event mode: " + "TRUE");
                    break;
                case 0:
                    Log("Supports event mode: " + "FALSE");
                    break;
                default:
                    Log("Supports event mode: " + "UNKNOWN");
                    break;
            }

            NTstatus = Wasapi.GetCurrentFormat(out nSamplesPerSec, out wBitsPerSample, out nChannels);
            Log("Current format: " + wBitsPerSample.ToString() + "bit, " + nSamplesPerSec.ToString() + "Hz, " + nChannels.ToString() + " channels");
            Log(string.Empty);

            // PushQualityLevel ORs bits into this array, so a fresh array keeps failures from an
            // earlier run from carrying over. The timer starts last, once every field it reads is
            // set.
            uQualityLevel = new uint[8];
            uSequence = 1;
            timerSequence.Enabled = true;
        }

        /// <summary>
        /// One slot per sample rate, in grid row order from 44100 (index 0) to 384000 (index 7).
        /// Byte 0 holds the 16-bit result, byte 1 the 24-bit result and byte 2 the 32-bit result.
        /// In each byte, 0 means success, 0x11 means a buffer alignment error and 0x22 means any
        /// other error.
        /// </summary>
        private uint[] uQualityLevel = new uint[8];

        /// <summary>
        /// Records one probe result in uQualityLevel. A success returns at once and leaves the
        /// slot's byte at zero. Any rate not in the list falls to index 0. Example: 96000 Hz at 24
        /// bit with AUDCLNT_E_UNSUPPORTED_FORMAT gives 0x22 &lt;&lt; 8 = 0x2200, which is ORed into
        /// slot 3.
        /// </summary>
        private void PushQualityLevel(uint NTstatus, int SamplingFrequency, int Bitdepth) {
            if (NTstatus == STATUS_SUCCESS) {
                return;
            }

            uint QualityLevel = 0;
            switch (NTstatus) {
                case STATUS_SUCCESS:
                    QualityLevel = 0;
                    break;
                case AUDCLNT_E_BUFFER_SIZE_NOT_ALIGNED:
                    QualityLevel = 0x11;
                    break;
                default:
                    QualityLevel = 0x22;
                    break;
            }

            int Index = 0;
            if (SamplingFrequency == 48000) {
                Index = 1;
            }
            if (SamplingFrequency == 88200) {
                Index = 2;
            }
            if (SamplingFrequency == 96000) {
                Index = 3;
            }
            if (SamplingFrequency == 176400) {
                Index = 4;
            }
            if (SamplingFrequency == 192000) {
                Index = 5;
            }
            if (SamplingFrequency == 352800) {
                Index = 6;
            }
            if (SamplingFrequency == 384000) {
                Index = 7;
            }

            if (Bitdepth == 24) {
                QualityLevel <<= 8;
            }
            if (Bitdepth == 32) {
                QualityLevel <<= 16;
            }

            QualityLevel |= uQualityLevel[Index];
            uQualityLevel[Index] = QualityLevel;
        }

        /// <summary>
        /// Reduces the eight slots to a verdict for timerResult_Tick. Any failure at 44100 Hz 16
        /// bit gives 0xC0000000 at once. Slots where all three depths failed with a non-alignment
        /// error (0x222222) are cleared, so rates the card lacks entirely are not counted. This
        /// changes uQualityLevel. If nothing is left, the result is 0. If only 24-bit or 32-bit
        /// failures remain, it is 0x40000000, and any remaining 16-bit failure gives 0x80000000.
        /// </summary>
        private void GetQualityLevel(out uint QualityLevel) {
            uint Bits;
            int i;
            int bLoosingMaterial;
            int bResampleMaterial;

            Bits = uQualityLevel[0];
            if ((Bits & 0xFF) !=0 ) {
                QualityLevel = 0xC0000000;
                return;
            }

            bResampleMaterial = 1;
            for (i = 0; i != 0x08; i++) {
                Bits = uQualityLevel[i];
                // Only an exact 0x222222 is cleared. A mix such as 0x221122, with an alignment
                // error at 24 bit, stays and counts as a restriction.
                if(Bits == 0x222222) {
                    uQualityLevel[i] = 0x0;
                } else {
                    if (Bits != 0) {
                        bResampleMaterial = 0;
                    }
                }
            }

            if (bResampleMaterial == 1) {
                QualityLevel = 0;
            } else {
                bLoosingMaterial = 1;
                for (i = 0; i != 0x08; i++) {
                    Bits = uQualityLevel[i];
                    // Tests byte 0, the 16-bit result, of each slot. Example: slot 2 = 0x1100
                    // (88200 Hz, 24 bit, alignment error) leaves the flag at 1, which gives
                    // 0x40000000.
                    if ((Bits &0xFF) != 0) {
                        bLoosingMaterial = 0;
                    }
                }
                if (bLoosingMaterial == 1) {
                    QualityLevel = 0x40000000;
                } else {
                    QualityLevel = 0x80000000;
                }
            }
        }

        /// <summary>
        /// Runs one probe per tick, 280 ms apart. Steps 1 to 24 walk the rates in grid order with
        /// depths 16, 24 and 32 inside each rate, so the rate is step (uSequence-1)/3 and the depth
        /// is its remainder. Step 24 switches timers before its own probe, so timerResult fires one
        /// interval after the last probe.
        /// </summary>
        private void timerSequence_Tick(object sender, EventArgs e) {
            int SamplingFrequency;
            int Bitdepth;
            System.Windows.Forms.Label L = null;

            SamplingFrequency = 0;
            Bitdepth = 0;

            switch (uSequence) {
                case 1:
                    SamplingFrequency = 44100;
                    Bitdepth = 16;
                    L = label4416;
                    break;
                case 2:
                    SamplingFrequency = 44100;
                    Bitdepth = 24;
                    L = label4424;
                    break;
                case 3:
                    SamplingFrequency = 44100;
                    Bitdepth = 32;
                    L = label4432;
                    break;
                case 4:
                    SamplingFrequency = 48000;
                    Bitdepth = 16;
                    L = label4816;
                    break;
                case 5:
                    SamplingFrequency = 48000;
                    Bitdepth = 24;
                    L = label4824;
                    break;
                case 6:
                    SamplingFrequency = 48000;
                    Bitdepth = 32;
                    L = label4832;
                    break;
                case 7:
                    SamplingFrequency = 88200;
                    Bitdepth = 16;
                    L = label8816;
                    break;
                case 8:
                    SamplingFrequency = 88200;
                    Bitdepth = 24;
                    L = label8824;
                    break;
                case 9:
                    SamplingFrequency = 88200;
                    Bitdepth = 32;
                    L = label8832;
                    break;
                case 10:
                    SamplingFrequency = 96000;
                    Bitdepth = 16;
                    L = label9616;
                    break;
                case 11:
                    SamplingFrequency = 96000;
                    Bitdepth = 24;
                    L = label9624;
                    break;
                case 12:
                    SamplingFrequency = 96000;
                    Bitdepth = 32;
                    L = label9632;
                    break;
                case 13:
                    SamplingFrequency = 176400;
                    Bitdepth = 16;
                    L = label17616;
                    break;
                case 14:
                    SamplingFrequency = 176400;
                    Bitdepth = 24;
                    L = label17624;
                    break;
                case 15:
                    SamplingFrequency = 176400;
                    Bitdepth = 32;
                    L = label17632;
                    break;
                case 16:
                    SamplingFrequency = 192000;
                    Bitdepth = 16;
                    L = label19216;
                    break;
                case 17:
                    SamplingFrequency = 192000;
                    Bitdepth = 24;
                    L = label19224;
                    break;
                case 18:
                    SamplingFrequency = 192000;
                    Bitdepth = 32;
                    L = label19232;
                    break;
                case 19:
                    SamplingFrequency = 352800;
                    Bitdepth = 16;
                    L = label35216;
                    break;
                case 20:
                    SamplingFrequency = 352800;
                    Bitdepth = 24;
                    L = label35224;
                    break;
                case 21:
                    SamplingFrequency = 352800;
                    Bitdepth = 32;
                    L = label35232;
                    break;
                case 22:
                    SamplingFrequency = 384000;
                    Bitdepth = 16;
                    L = label38416;
                    break;
                case 23:
                    SamplingFrequency = 384000;
                    Bitdepth = 24;
                    L = label38424;
                    break;
                case 24:
                    SamplingFrequency = 384000;
                    Bitdepth = 32;
                    L = label38432;
                    timerSequence.Enabled = false;
                    timerResult.Enabled = true;
                    break;
                default:
                    break;
            }

            // The probe runs on the UI thread inside the tick handler, so the form does not
            // respond until the call returns.
            uint NTstatus = Wasapi.CheckSoundCardFormat(SamplingFrequency, Bitdepth);

            // Rates below 176400 have five digits instead of six. The leading space keeps the log
            // columns aligned in the fixed-width Lucida Console font: " 44100 16bit: SUCCESS"
            // lines up under "176400 16bit: SUCCESS".
            string Space = string.Empty;
            if (SamplingFrequency < 176400) {
                Space = " ";
            }

            PushQualityLevel(NTstatus, SamplingFrequency, Bitdepth);

            Color CGreen = Color.FromArgb(0, 224, 62);
            Color CYellow = Color.FromArgb(235, 178, 21);
            Color CRed = Color.FromArgb(242, 56, 56);

            // Green means success, yellow means an alignment error, and red means every other
            // code. E_INVALIDARG, AUDCLNT_E_UNSUPPORTED_FORMAT and
            // AUDCLNT_E_ENDPOINT_CREATE_FAILED all log as "Unsupported format", and any other code
            // is logged in hexadecimal.
            switch (NTstatus) {
                case STATUS_SUCCESS:
                    L.BackColor = CGreen;
                    Log(Space + SamplingFrequency.ToString() + ' ' + Bitdepth.ToString() + "bit" + ':' + " SUCCESS");
                    break;
                case AUDCLNT_E_BUFFER_SIZE_NOT_ALIGNED:
                    L.BackColor = CYellow;
                    Log(Space + SamplingFrequency.ToString() + ' ' + Bitdepth.ToString() + "bit" + ':' + " Buffer size need alignment (playable with quality reduction)");
                    break;
                case E_INVALIDARG:
                case AUDCLNT_E_UNSUPPORTED_FORMAT:
                case AUDCLNT_E_ENDPOINT_CREATE_FAILED:
                    L.BackColor = CRed;
                    Log(Space + SamplingFrequency.ToString() + ' ' + Bitdepth.ToString() + "bit" + ':' + " Unsupported format");
                    break;
                default:
                    L.BackColor = CRed;
                    Log(Space + SamplingFrequency.ToString() + ' ' + Bitdepth.ToString() + "bit" + ':' + " ERROR: 0x" + NTstatus.ToString("X8"));
                    break;
            }

            uSequence++;
        }

        /// <summary>
        /// One-shot handler. It disables its own timer first so the verdict is logged only once per
        /// run, then logs the verdict and re-enables both buttons. The four messages match the four
        /// values GetQualityLevel can return, and no other value logs anything.
        /// </summary>
        private void timerResult_Tick(object sender, EventArgs e) {
            timerResult.Enabled = false;
            Log(string.Empty);
            uint QualityLevel;
            GetQualityLevel(out QualityLevel);
            switch (QualityLevel) {
                case 0:
                    Log("This sound card is perfect for audiophile use.");
                    break;
                case 0x40000000:
                    Log("This sound card is suitable for audiophile use with minor restrictions.");
                    break;
                case 0x80000000:
                    Log("This sound card is suitable for audiophile use, with significant restrictions.");
                    break;
                case 0xC0000000:
                    Log("This sound card is not suitable for an audiophile use.");
                    break;
                default:
                    break;
            }
            btnTest.Enabled = true;
            btnToClipboard.Enabled = true;
        }

        /// <summary>
        /// Builds one string from the log items, each followed by CRLF, after a leading CRLF.
        /// Because of the leading CRLF the text is never empty, which Clipboard.SetText would
        /// reject. If clearing the clipboard throws, for example because another process holds it
        /// open, the method returns without copying anything.
        /// </summary>
        private void btnToClipboard_Click(object sender, EventArgs e) {
            int n;
            int i;
            string s;
            string ClipboardText;

            ClipboardText = "\r\n";
            try {
                Clipboard.Clear();
            } catch {
                return;
            }
            n = listLog.Items.Count;
            for (i = 0; i != n; i++) {
                s = listLog.Items[i].Text;
                s = ClipboardText + s + '\r' + '\n';
                ClipboardText = s;
            }
            Clipboard.SetText(ClipboardText);
        }
    }
}
