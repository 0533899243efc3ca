/*
 * Drives a form that reads a set of analog input channels from a board opened through the PCI3001
 * library, either repeatedly on a BackgroundWorker or once with the results delivered by an
 * end-of-sequence event. Load counts the boards and fills the selector; Select opens one, installs
 * its interrupt routine and subscribes to the event, and only then enables the reading controls.
 * Start hands a ReadWorkerParameters snapshot to the worker, which keeps reading and reporting
 * values until it is cancelled; Read issues one call and leaves the display update to
 * IrqGuiAction. Both paths write into the third column of the checked rows, matched by position in
 * GetSelectedIndexes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using PCI3001_NET;

namespace ReadMoreAnalogInputs
{
    public partial class MainForm : Form
    {

        /// <summary>
        /// Null until Select succeeds; the reading group box stays disabled until then, so the read
        /// paths can assume a board is set.
        /// </summary>
        private PCI3001_NET.PCI3001 board;
        /// <summary>
        /// Number of progress reports since the last Start, shown in the status label.
        /// </summary>
        private int acqCount;

        public MainForm()
        {
            InitializeComponent();
            board = null;
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            System.Int32 boardNumber = 0;
            System.String[] boards = null;

            // Restores the converting time text that MainForm_FormClosing saved.
            this.convertingTimeTextBox.Text = Properties.Settings.Default.convertingTime;

            // Get the number of APCI-3001...
            try
            {
                boardNumber = PCI3001.GetBoardNumber();
            }
            catch (System.Exception exception)
            {
                System.Windows.Forms.MessageBox.Show("Error while getting the number of APCI-3001: " + exception.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                this.Close();
                return;
            }

            // A count of zero or less closes the form, just as an exception from the count query
            // does.
            if (boardNumber <= 0)
            {
                System.Windows.Forms.MessageBox.Show("No APCI-3001 available...", "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                this.Close();
                return;
            }

            // Build the list of boards...
            boards = new System.String[boardNumber];
            // Each entry is the board's zero-based index as text, so the combo box's SelectedIndex
            // is the index later passed to OpenBoard; with 2 boards the list is "0", "1".
            for (System.Int32 i = 0; i < boardNumber; i++)
            {
                boards[i] = i.ToString();
            }

            // Set the list...
            this.boardSelectionComboBox.DataSource = boards;
            this.boardSelectionComboBox.Invalidate();

            UpdateChannelListView();
        }

        /// <summary>
        /// Saves the converting time text as typed, whether or not it would pass the range check.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Save the parameters...
            Properties.Settings.Default.convertingTime = this.convertingTimeTextBox.Text;
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Rebuilds every row for the current input mode: 16 channels for single-ended, 8 for
        /// differential. Each row starts checked and shows "Waiting data...", so earlier checks and
        /// values are lost on every mode change.
        /// </summary>
        private void UpdateChannelListView()
        {
            System.Int32 count = 0;

            this.channelsListView.Items.Clear();

            if (this.singleEndedRadioButton.Checked == true)
            {
                count = 16;
            }
            else
            {
                count = 8;
            }

            for (System.Int32 i = 0; i < count; i++)
            {
                System.Windows.Forms.ListViewItem iListViewItem = new System.Windows.Forms.ListViewItem(new System.String[] { System.String.Empty, i.ToString(), "Waiting data..." });

                iListViewItem.Checked = true;
                this.channelsListView.Items.Add(iListViewItem);
            }
        }

        /// <summary>
        /// Switches to the chosen board. The interrupt routine of a board opened earlier is reset
        /// first, and a failed reset aborts before anything else changes.
        /// </summary>
        private void selectButton_Click(object sender, EventArgs e)
        {
            System.Int32 error = 0;

            // Reset if the board is already initialized...
            if (this.board != null)
            {
                error = this.board.ResetBoardIntRoutine();

                if (error != 0)
                {
                    System.Windows.Forms.MessageBox.Show("Error while reseting the interrupt routine: " + error, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    return;
                }
            }

            // Open the selected board...
            try
            {
                this.board = PCI3001.OpenBoard(this.boardSelectionComboBox.SelectedIndex);

                if (this.board == null)
                {
                    throw new System.Exception("Error opening the board.");
                }
            }
            catch (System.Exception exception)
            {
                System.Windows.Forms.MessageBox.Show("Error while opening the board: " + exception.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return;
            }

            // Set the interrupt routine...
            error = this.board.SetBoardIntRoutine();
            if (error != 0)
            {
                System.Windows.Forms.MessageBox.Show("Error while installing the interrupt routine: " + error, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return;
            }
            else
            {
                // The handler is attached only after the interrupt routine installs without error;
                // on failure the reading group box keeps its previous state.
                this.board.EndOfSequenceEventReceived += new PCI3001.EndOfSequenceEventHandler(board_EndOfSequenceEventReceived);
            }

            this.readMoreAnalogInputsGroupBox.Enabled = true;

        }

        private delegate void IrqGuiActionDelegate(EndOfSequenceEventArgs args);

        /// <summary>
        /// Runs on the UI thread: when raised from another thread it re-enters itself through
        /// Invoke. args.Args[i] goes to the i-th checked row, so the checked set must match what
        /// Read sent; the reading group box is disabled while waiting, which keeps the checks
        /// fixed. Example: with rows 2 and 5 checked, Args[0] goes to row 2 and Args[1] to row 5.
        /// </summary>
        private void IrqGuiAction(EndOfSequenceEventArgs args)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new IrqGuiActionDelegate(IrqGuiAction), new object[] { args });
                return;
            }

            List<int> index = GetSelectedIndexes();

            for (int i = 0; i < index.Count; i++)
            {
                this.channelsListView.Items[index[i]].SubItems[2].Text = args.Args[i].ToString();
            }

            this.progressToolStripProgressBar.Visible = false;
            this.statusToolStripStatusLabel.Visible = false;

            this.boardSelectionGroupBox.Enabled = true;
            this.readMoreAnalogInputsGroupBox.Enabled = true;
        }

        void board_EndOfSequenceEventReceived(object source, EndOfSequenceEventArgs args)
        {
            IrqGuiAction(args);
        }

        /// <summary>
        /// Fires both when this button becomes checked and when choosing Differential unchecks it,
        /// so this one handler covers either change.
        /// </summary>
        private void singleEndedRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            UpdateChannelListView();
        }

        /// <summary>
        /// Positions of the checked rows in ascending order; both read paths and IrqGuiAction rely
        /// on this order to pair values with rows.
        /// </summary>
        private List<int> GetSelectedIndexes()
        {
            List<int> ret = new List<int>();
            for (int i = 0; i < this.channelsListView.Items.Count; i++)
            {
                if (this.channelsListView.Items[i].Checked == true)
                {
                    ret.Add(i);
                }
            }

            return ret;
        }

        private void startButton_Click(object sender, EventArgs e)
        {
            UInt16 convertingTime = 0;

            try
            {
                // Convert.ToUInt16 throws on non-numeric text or values above 65535, and the range
                // check rejects the rest: "5" and "40000" both land in the catch, and nothing
                // starts.
                convertingTime = System.Convert.ToUInt16(this.convertingTimeTextBox.Text);
                if (convertingTime < 10 || convertingTime > 32767)
                {
                    throw new System.Exception("Converting time must be between 10 and 32767");
                }
            }
            catch (System.Exception exception)
            {
                System.Windows.Forms.MessageBox.Show("Wrong converting time: " + exception.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return;
            }

            // Locks the input mode, the board selection and Start while the worker runs;
            // RunWorkerCompleted undoes this.
            this.singleEndedRadioButton.Enabled = false;
            this.differentialRadioButton.Enabled = false;
            this.startButton.Enabled = false;
            this.stopButton.Enabled = true;
            this.boardSelectionGroupBox.Enabled = false;

            this.progressToolStripProgressBar.Visible = true;

            this.statusToolStripStatusLabel.Text = "Waiting data...";
            this.statusToolStripStatusLabel.Visible = true;

            this.acquisitionModeGroupBox.Enabled = false;

            this.acqCount = 0;

            // The worker gets the board, a fresh list of checked indexes, and the input mode code,
            // 1 for single-ended and 2 for differential, all taken now so that later UI changes do
            // not affect the running loop.
            this.readBackgroundWorker.RunWorkerAsync(new ReadWorkerParameters(this.board, GetSelectedIndexes(), convertingTime, (this.singleEndedRadioButton.Checked == true) ? 1 : 2));
        }

        private void stopButton_Click(object sender, EventArgs e)
        {
            // Disables itself so that cancellation is requested once. The worker checks for it
            // only at the top of each pass, so a read already in progress still finishes and is
            // reported.
            this.stopButton.Enabled = false;
            this.readBackgroundWorker.CancelAsync();
        }

        /// <summary>
        /// Runs off the UI thread. Gain and polarity are zero for every channel. Each pass reads
        /// all selected channels with 0 as the sixth argument, reports them, then sleeps 50 ms; the
        /// loop ends only on cancellation or a nonzero error code, and both ways lead to
        /// RunWorkerCompleted.
        /// </summary>
        private void readBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            System.Int32 error = 0;
            System.ComponentModel.BackgroundWorker bw = sender as System.ComponentModel.BackgroundWorker;
            ReadWorkerParameters param = e.Argument as ReadWorkerParameters;

            // Every channel is read with gain and polarity 0.
            System.Byte[] index = new System.Byte[param.index.Count];
            System.Byte[] gain = new System.Byte[param.index.Count];
            System.Byte[] polarity = new System.Byte[param.index.Count];

            for (System.Int32 i = 0; i < param.index.Count; i++)
            {
                // Channel indexes are at most 15, so the byte cast keeps their value.
                index[i] = (System.Byte)param.index[i];
                gain[i] = 0;
                polarity[i] = 0;
            }

            // Set the input mode...
            error = param.board.SetAnalogInputMode((System.Byte)param.inputMode);
            if (error != 0)
            {
                System.Windows.Forms.MessageBox.Show("Error while setting the analog input mode: " + error, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return;
            }

            while (true)
            {
                // A new array is made on each pass because ReportProgress hands it to the UI
                // thread later, and reusing one buffer could change values already reported.
                UInt16[] value = new UInt16[param.index.Count];

                // Check the pending cancellation...
                if (bw.CancellationPending)
                {
                    return;
                }

                // Read the analog inputs...
                error = param.board.ReadMoreAnalogInputs((System.Byte)param.index.Count, index, gain, polarity, param.convertingTime, 0, value);
                if (error != 0)
                {
                    System.Windows.Forms.MessageBox.Show("Error while reading the analog inputs: " + error, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    return;
                }

                // Send the result to the GUI...
                bw.ReportProgress(1, new ReadWorkerValues(value, param.index));

                // Wait a little...
                System.Threading.Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Restores the controls that Start disabled, whether the loop ended by cancellation or by
        /// an error.
        /// </summary>
        private void readBackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.boardSelectionGroupBox.Enabled = true;

            this.startButton.Enabled = true;

            this.progressToolStripProgressBar.Visible = false;
            this.statusToolStripStatusLabel.Visible = false;

            this.singleEndedRadioButton.Enabled = true;
            this.differentialRadioButton.Enabled = true;

            this.acquisitionModeGroupBox.Enabled = true;
        }

        /// <summary>
        /// Runs on the UI thread for each report. Values pair with rows by position in
        /// result.index; after three reports the status reads "3 data acquired.".
        /// </summary>
        private void readBackgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            ReadWorkerValues result = e.UserState as ReadWorkerValues;

            for (System.Int32 i = 0; i < result.index.Count; i++)
            {
                this.channelsListView.Items[result.index[i]].SubItems[2].Text = result.values[i].ToString();
            }

            this.acqCount++;

            this.statusToolStripStatusLabel.Text = this.acqCount.ToString() + " data acquired.";
        }

        /// <summary>
        /// Only this button's event is wired. Yes and No share a group, so checking Yes unchecks No
        /// and still lands here. No enables the polled Start and Yes enables the single Read.
        /// </summary>
        private void noRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (this.noRadioButton.Checked == true)
            {
                this.startButton.Enabled = true;
                this.readButton.Enabled = false;
            }
            else
            {
                this.startButton.Enabled = false;
                this.readButton.Enabled = true;
            }
        }

        /// <summary>
        /// Starts one read and returns without waiting; the values arrive later through the
        /// end-of-sequence event and IrqGuiAction.
        /// </summary>
        private void readButton_Click(object sender, EventArgs e)
        {
            UInt16 convertingTime = 0;

            try
            {
                convertingTime = System.Convert.ToUInt16(this.convertingTimeTextBox.Text);
                if (convertingTime < 10 || convertingTime > 32767)
                {
                    throw new System.Exception("Converting time must be between 10 and 32767");
                }
            }
            catch (System.Exception exception)
            {
                System.Windows.Forms.MessageBox.Show("Wrong converting time: " + exception.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return;
            }

            this.progressToolStripProgressBar.Visible = true;

            this.statusToolStripStatusLabel.Text = "Waiting interrupt...";
            this.statusToolStripStatusLabel.Visible = true;

            System.Int32 error = 0;

            // Re-enabled by IrqGuiAction when the end-of-sequence event arrives, or below on an error.
            this.boardSelectionGroupBox.Enabled = false;
            this.readMoreAnalogInputsGroupBox.Enabled = false;

            List<int> selectedIndex = GetSelectedIndexes();

            System.Byte[] index = new System.Byte[selectedIndex.Count];
            System.Byte[] gain = new System.Byte[selectedIndex.Count];
            System.Byte[] polarity = new System.Byte[selectedIndex.Count];

            // Set the input mode...
            error = this.board.SetAnalogInputMode((System.Byte)((this.singleEndedRadioButton.Checked == true) ? 1 : 2));
            if (error != 0)
            {
                System.Windows.Forms.MessageBox.Show("Error while setting the analog input mode: " + error, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                this.progressToolStripProgressBar.Visible = false;
                this.statusToolStripStatusLabel.Visible = false;
                this.boardSelectionGroupBox.Enabled = true;
                this.readMoreAnalogInputsGroupBox.Enabled = true;
                return;
            }

            // This array is passed to the call, but the values shown on screen come from the event
            // arguments and not from this array.
            UInt16[] value = new UInt16[selectedIndex.Count];

            for (System.Int32 i = 0; i < selectedIndex.Count; i++)
            {
                index[i] = (System.Byte)selectedIndex[i];
                gain[i] = 0;
                polarity[i] = 0;
            }

            // Read the channels...
            error = this.board.ReadMoreAnalogInputs((System.Byte)selectedIndex.Count, index, gain, polarity, convertingTime, 1, value);
            // The call above passes 1 as the sixth argument where the polled loop passes 0. On
            // success nothing is restored here, and the controls stay disabled until IrqGuiAction
            // runs. Only a nonzero code undoes the setup at once.
            if (error != 0)
            {
                System.Windows.Forms.MessageBox.Show("Error while reading the analog inputs: " + error, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                this.progressToolStripProgressBar.Visible = false;
                this.statusToolStripStatusLabel.Visible = false;
                this.boardSelectionGroupBox.Enabled = true;
                this.readMoreAnalogInputsGroupBox.Enabled = true;
            }
        }
    }
}
