namespace ReadMoreAnalogInputs
{
    partial class MainForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.boardSelectionGroupBox = new System.Windows.Forms.GroupBox();
            this.selectButton = new System.Windows.Forms.Button();
            this.boardSelectionComboBox = new System.Windows.Forms.ComboBox();
            this.boardLabel = new System.Windows.Forms.Label();
            this.readMoreAnalogInputsGroupBox = new System.Windows.Forms.GroupBox();
            this.readButton = new System.Windows.Forms.Button();
            this.acquisitionModeGroupBox = new System.Windows.Forms.GroupBox();
            this.yesRadioButton = new System.Windows.Forms.RadioButton();
            this.noRadioButton = new System.Windows.Forms.RadioButton();
            this.useInterruptLabel = new System.Windows.Forms.Label();
            this.inputModeGroupBox = new System.Windows.Forms.GroupBox();
            this.differentialRadioButton = new System.Windows.Forms.RadioButton();
            this.singleEndedRadioButton = new System.Windows.Forms.RadioButton();
            this.inputModeLabel = new System.Windows.Forms.Label();
            this.stopButton = new System.Windows.Forms.Button();
            this.startButton = new System.Windows.Forms.Button();
            this.convertingTimeUnitLabel = new System.Windows.Forms.Label();
            this.convertingTimeTextBox = new System.Windows.Forms.TextBox();
            this.convertingTimeLabel = new System.Windows.Forms.Label();
            this.channelsListView = new System.Windows.Forms.ListView();
            this.selectionColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.indexColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.valueColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.mainStatusStrip = new System.Windows.Forms.StatusStrip();
            this.progressToolStripProgressBar = new System.Windows.Forms.ToolStripProgressBar();
            this.statusToolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.readBackgroundWorker = new System.ComponentModel.BackgroundWorker();
            this.boardSelectionGroupBox.SuspendLayout();
            this.readMoreAnalogInputsGroupBox.SuspendLayout();
            this.acquisitionModeGroupBox.SuspendLayout();
            this.inputModeGroupBox.SuspendLayout();
            this.mainStatusStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // boardSelectionGroupBox
            // 
            this.boardSelectionGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.boardSelectionGroupBox.Controls.Add(this.selectButton);
            this.boardSelectionGroupBox.Controls.Add(this.boardSelectionComboBox);
            this.boardSelectionGroupBox.Controls.Add(this.boardLabel);
            this.boardSelectionGroupBox.Location = new System.Drawing.Point(12, 12);
            this.boardSelectionGroupBox.Name = "boardSelectionGroupBox";
            this.boardSelectionGroupBox.Size = new System.Drawing.Size(768, 61);
            this.boardSelectionGroupBox.TabIndex = 0;
            this.boardSelectionGroupBox.TabStop = false;
            this.boardSelectionGroupBox.Text = "APCI-3001 Board Selection";
            // 
            // selectButton
            // 
            this.selectButton.Location = new System.Drawing.Point(189, 24);
            this.selectButton.Name = "selectButton";
            this.selectButton.Size = new System.Drawing.Size(75, 23);
            this.selectButton.TabIndex = 1;
            this.selectButton.Text = "Select";
            this.selectButton.UseVisualStyleBackColor = true;
            this.selectButton.Click += new System.EventHandler(this.selectButton_Click);
            // 
            // boardSelectionComboBox
            // 
            this.boardSelectionComboBox.FormattingEnabled = true;
            this.boardSelectionComboBox.Location = new System.Drawing.Point(62, 26);
            this.boardSelectionComboBox.Name = "boardSelectionComboBox";
            this.boardSelectionComboBox.Size = new System.Drawing.Size(121, 21);
            this.boardSelectionComboBox.TabIndex = 1;
            // 
            // boardLabel
            // 
            this.boardLabel.AutoSize = true;
            this.boardLabel.Location = new System.Drawing.Point(18, 29);
            this.boardLabel.Name = "boardLabel";
            this.boardLabel.Size = new System.Drawing.Size(38, 13);
            this.boardLabel.TabIndex = 0;
            this.boardLabel.Text = "Board:";
            // 
            // readMoreAnalogInputsGroupBox
            // 
            this.readMoreAnalogInputsGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.readMoreAnalogInputsGroupBox.Controls.Add(this.readButton);
            this.readMoreAnalogInputsGroupBox.Controls.Add(this.acquisitionModeGroupBox);
            this.readMoreAnalogInputsGroupBox.Controls.Add(this.inputModeGroupBox);
            this.readMoreAnalogInputsGroupBox.Controls.Add(this.stopButton);
            this.readMoreAnalogInputsGroupBox.Controls.Add(this.startButton);
            this.readMoreAnalogInputsGroupBox.Controls.Add(this.convertingTimeUnitLabel);
            this.readMoreAnalogInputsGroupBox.Controls.Add(this.convertingTimeTextBox);
            this.readMoreAnalogInputsGroupBox.Controls.Add(this.convertingTimeLabel);
            this.readMoreAnalogInputsGroupBox.Controls.Add(this.channelsListView);
            this.readMoreAnalogInputsGroupBox.Enabled = false;
            this.readMoreAnalogInputsGroupBox.Location = new System.Drawing.Point(12, 79);
            this.readMoreAnalogInputsGroupBox.Name = "readMoreAnalogInputsGroupBox";
            this.readMoreAnalogInputsGroupBox.Size = new System.Drawing.Size(768, 488);
            this.readMoreAnalogInputsGroupBox.TabIndex = 1;
            this.readMoreAnalogInputsGroupBox.TabStop = false;
            this.readMoreAnalogInputsGroupBox.Text = "Read more analog inputs";
            // 
            // readButton
            // 
            this.readButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.readButton.Enabled = false;
            this.readButton.Location = new System.Drawing.Point(189, 459);
            this.readButton.Name = "readButton";
            this.readButton.Size = new System.Drawing.Size(75, 23);
            this.readButton.TabIndex = 12;
            this.readButton.Text = "Read";
            this.readButton.UseVisualStyleBackColor = true;
            this.readButton.Click += new System.EventHandler(this.readButton_Click);
            // 
            // acquisitionModeGroupBox
            // 
            this.acquisitionModeGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.acquisitionModeGroupBox.Controls.Add(this.yesRadioButton);
            this.acquisitionModeGroupBox.Controls.Add(this.noRadioButton);
            this.acquisitionModeGroupBox.Controls.Add(this.useInterruptLabel);
            this.acquisitionModeGroupBox.Location = new System.Drawing.Point(7, 403);
            this.acquisitionModeGroupBox.Name = "acquisitionModeGroupBox";
            this.acquisitionModeGroupBox.Size = new System.Drawing.Size(755, 49);
            this.acquisitionModeGroupBox.TabIndex = 11;
            this.acquisitionModeGroupBox.TabStop = false;
            this.acquisitionModeGroupBox.Text = "Acquisition mode:";
            // 
            // yesRadioButton
            // 
            this.yesRadioButton.AutoSize = true;
            this.yesRadioButton.Location = new System.Drawing.Point(145, 19);
            this.yesRadioButton.Name = "yesRadioButton";
            this.yesRadioButton.Size = new System.Drawing.Size(43, 17);
            this.yesRadioButton.TabIndex = 2;
            this.yesRadioButton.Text = "Yes";
            this.yesRadioButton.UseVisualStyleBackColor = true;
            // 
            // noRadioButton
            // 
            this.noRadioButton.AutoSize = true;
            this.noRadioButton.Checked = true;
            this.noRadioButton.Location = new System.Drawing.Point(100, 19);
            this.noRadioButton.Name = "noRadioButton";
            this.noRadioButton.Size = new System.Drawing.Size(39, 17);
            this.noRadioButton.TabIndex = 1;
            this.noRadioButton.TabStop = true;
            this.noRadioButton.Text = "No";
            this.noRadioButton.UseVisualStyleBackColor = true;
            this.noRadioButton.CheckedChanged += new System.EventHandler(this.noRadioButton_CheckedChanged);
            // 
            // useInterruptLabel
            // 
            this.useInterruptLabel.AutoSize = true;
            this.useInterruptLabel.Location = new System.Drawing.Point(18, 21);
            this.useInterruptLabel.Name = "useInterruptLabel";
            this.useInterruptLabel.Size = new System.Drawing.Size(70, 13);
            this.useInterruptLabel.TabIndex = 0;
            this.useInterruptLabel.Text = "Use interrupt:";
            // 
            // inputModeGroupBox
            // 
            this.inputModeGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.inputModeGroupBox.Controls.Add(this.differentialRadioButton);
            this.inputModeGroupBox.Controls.Add(this.singleEndedRadioButton);
            this.inputModeGroupBox.Controls.Add(this.inputModeLabel);
            this.inputModeGroupBox.Location = new System.Drawing.Point(7, 19);
            this.inputModeGroupBox.Name = "inputModeGroupBox";
            this.inputModeGroupBox.Size = new System.Drawing.Size(755, 48);
            this.inputModeGroupBox.TabIndex = 10;
            this.inputModeGroupBox.TabStop = false;
            this.inputModeGroupBox.Text = "Input mode:";
            // 
            // differentialRadioButton
            // 
            this.differentialRadioButton.AutoSize = true;
            this.differentialRadioButton.Location = new System.Drawing.Point(179, 19);
            this.differentialRadioButton.Name = "differentialRadioButton";
            this.differentialRadioButton.Size = new System.Drawing.Size(75, 17);
            this.differentialRadioButton.TabIndex = 6;
            this.differentialRadioButton.Text = "Differential";
            this.differentialRadioButton.UseVisualStyleBackColor = true;
            // 
            // singleEndedRadioButton
            // 
            this.singleEndedRadioButton.AutoSize = true;
            this.singleEndedRadioButton.Checked = true;
            this.singleEndedRadioButton.Location = new System.Drawing.Point(87, 19);
            this.singleEndedRadioButton.Name = "singleEndedRadioButton";
            this.singleEndedRadioButton.Size = new System.Drawing.Size(88, 17);
            this.singleEndedRadioButton.TabIndex = 5;
            this.singleEndedRadioButton.TabStop = true;
            this.singleEndedRadioButton.Text = "Single-Ended";
            this.singleEndedRadioButton.UseVisualStyleBackColor = true;
            this.singleEndedRadioButton.CheckedChanged += new System.EventHandler(this.singleEndedRadioButton_CheckedChanged);
            // 
            // inputModeLabel
            // 
            this.inputModeLabel.AutoSize = true;
            this.inputModeLabel.Location = new System.Drawing.Point(18, 21);
            this.inputModeLabel.Name = "inputModeLabel";
            this.inputModeLabel.Size = new System.Drawing.Size(63, 13);
            this.inputModeLabel.TabIndex = 4;
            this.inputModeLabel.Text = "Input mode:";
            // 
            // stopButton
            // 
            this.stopButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.stopButton.Enabled = false;
            this.stopButton.Location = new System.Drawing.Point(107, 459);
            this.stopButton.Name = "stopButton";
            this.stopButton.Size = new System.Drawing.Size(75, 23);
            this.stopButton.TabIndex = 8;
            this.stopButton.Text = "Stop";
            this.stopButton.UseVisualStyleBackColor = true;
            this.stopButton.Click += new System.EventHandler(this.stopButton_Click);
            // 
            // startButton
            // 
            this.startButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.startButton.Location = new System.Drawing.Point(21, 459);
            this.startButton.Name = "startButton";
            this.startButton.Size = new System.Drawing.Size(75, 23);
            this.startButton.TabIndex = 7;
            this.startButton.Text = "Start";
            this.startButton.UseVisualStyleBackColor = true;
            this.startButton.Click += new System.EventHandler(this.startButton_Click);
            // 
            // convertingTimeUnitLabel
            // 
            this.convertingTimeUnitLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.convertingTimeUnitLabel.AutoSize = true;
            this.convertingTimeUnitLabel.Location = new System.Drawing.Point(213, 380);
            this.convertingTimeUnitLabel.Name = "convertingTimeUnitLabel";
            this.convertingTimeUnitLabel.Size = new System.Drawing.Size(24, 13);
            this.convertingTimeUnitLabel.TabIndex = 6;
            this.convertingTimeUnitLabel.Text = "(µs)";
            // 
            // convertingTimeTextBox
            // 
            this.convertingTimeTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.convertingTimeTextBox.Location = new System.Drawing.Point(107, 377);
            this.convertingTimeTextBox.Name = "convertingTimeTextBox";
            this.convertingTimeTextBox.Size = new System.Drawing.Size(100, 20);
            this.convertingTimeTextBox.TabIndex = 5;
            // 
            // convertingTimeLabel
            // 
            this.convertingTimeLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.convertingTimeLabel.AutoSize = true;
            this.convertingTimeLabel.Location = new System.Drawing.Point(18, 380);
            this.convertingTimeLabel.Name = "convertingTimeLabel";
            this.convertingTimeLabel.Size = new System.Drawing.Size(83, 13);
            this.convertingTimeLabel.TabIndex = 4;
            this.convertingTimeLabel.Text = "Converting time:";
            // 
            // channelsListView
            // 
            this.channelsListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.channelsListView.CheckBoxes = true;
            this.channelsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.selectionColumnHeader,
            this.indexColumnHeader,
            this.valueColumnHeader});
            this.channelsListView.Location = new System.Drawing.Point(7, 73);
            this.channelsListView.Name = "channelsListView";
            this.channelsListView.Size = new System.Drawing.Size(756, 298);
            this.channelsListView.TabIndex = 0;
            this.channelsListView.UseCompatibleStateImageBehavior = false;
            this.channelsListView.View = System.Windows.Forms.View.Details;
            // 
            // selectionColumnHeader
            // 
            this.selectionColumnHeader.Text = "";
            // 
            // indexColumnHeader
            // 
            this.indexColumnHeader.Text = "Index";
            // 
            // valueColumnHeader
            // 
            this.valueColumnHeader.Text = "Value";
            this.valueColumnHeader.Width = 400;
            // 
            // mainStatusStrip
            // 
            this.mainStatusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.progressToolStripProgressBar,
            this.statusToolStripStatusLabel});
            this.mainStatusStrip.Location = new System.Drawing.Point(0, 570);
            this.mainStatusStrip.Name = "mainStatusStrip";
            this.mainStatusStrip.Size = new System.Drawing.Size(792, 22);
            this.mainStatusStrip.TabIndex = 2;
            this.mainStatusStrip.Text = "statusStrip1";
            // 
            // progressToolStripProgressBar
            // 
            this.progressToolStripProgressBar.Name = "progressToolStripProgressBar";
            this.progressToolStripProgressBar.Size = new System.Drawing.Size(100, 16);
            this.progressToolStripProgressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.progressToolStripProgressBar.Visible = false;
            // 
            // statusToolStripStatusLabel
            // 
            this.statusToolStripStatusLabel.Name = "statusToolStripStatusLabel";
            this.statusToolStripStatusLabel.Size = new System.Drawing.Size(11, 17);
            this.statusToolStripStatusLabel.Text = "-";
            this.statusToolStripStatusLabel.Visible = false;
            // 
            // readBackgroundWorker
            // 
            this.readBackgroundWorker.WorkerReportsProgress = true;
            this.readBackgroundWorker.WorkerSupportsCancellation = true;
            this.readBackgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.readBackgroundWorker_DoWork);
            this.readBackgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.readBackgroundWorker_RunWorkerCompleted);
            this.readBackgroundWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.readBackgroundWorker_ProgressChanged);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(224)))), ((int)(((byte)(227)))));
            this.ClientSize = new System.Drawing.Size(792, 592);
            this.Controls.Add(this.mainStatusStrip);
            this.Controls.Add(this.readMoreAnalogInputsGroupBox);
            this.Controls.Add(this.boardSelectionGroupBox);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "MainForm";
            this.Text = "APCI-3001 - Read more analog inputs";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.boardSelectionGroupBox.ResumeLayout(false);
            this.boardSelectionGroupBox.PerformLayout();
            this.readMoreAnalogInputsGroupBox.ResumeLayout(false);
            this.readMoreAnalogInputsGroupBox.PerformLayout();
            this.acquisitionModeGroupBox.ResumeLayout(false);
            this.acquisitionModeGroupBox.PerformLayout();
            this.inputModeGroupBox.ResumeLayout(false);
            this.inputModeGroupBox.PerformLayout();
            this.mainStatusStrip.ResumeLayout(false);
            this.mainStatusStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.GroupBox boardSelectionGroupBox;
        private System.Windows.Forms.ComboBox boardSelectionComboBox;
        private System.Windows.Forms.Label boardLabel;
        private System.Windows.Forms.Button selectButton;
        private System.Windows.Forms.GroupBox readMoreAnalogInputsGroupBox;
        private System.Windows.Forms.ListView channelsListView;
        private System.Windows.Forms.ColumnHeader selectionColumnHeader;
        private System.Windows.Forms.ColumnHeader indexColumnHeader;
        private System.Windows.Forms.ColumnHeader valueColumnHeader;
        private System.Windows.Forms.Label convertingTimeUnitLabel;
        private System.Windows.Forms.TextBox convertingTimeTextBox;
        private System.Windows.Forms.Label convertingTimeLabel;
        private System.Windows.Forms.Button stopButton;
        private System.Windows.Forms.Button startButton;
        private System.Windows.Forms.StatusStrip mainStatusStrip;
        private System.Windows.Forms.ToolStripProgressBar progressToolStripProgressBar;
        private System.Windows.Forms.ToolStripStatusLabel statusToolStripStatusLabel;
        private System.ComponentModel.BackgroundWorker readBackgroundWorker;
        private System.Windows.Forms.GroupBox inputModeGroupBox;
        private System.Windows.Forms.RadioButton differentialRadioButton;
        private System.Windows.Forms.RadioButton singleEndedRadioButton;
        private System.Windows.Forms.Label inputModeLabel;
        private System.Windows.Forms.GroupBox acquisitionModeGroupBox;
        private System.Windows.Forms.RadioButton yesRadioButton;
        private System.Windows.Forms.RadioButton noRadioButton;
        private System.Windows.Forms.Label useInterruptLabel;
        private System.Windows.Forms.Button readButton;
    }
}
