/*
 * NUnit tests drive MainForm through its controls, looked up by name on the test thread. The
 * message loop is pumped with DoEvents so the form's background work and cross-thread updates can
 * run. Each test gets a new form with PCI3001_ANALOG_INPUTS set to sixteen known levels, so each
 * channel's shown value can be matched to its list entry. Helpers read the channel list's value
 * column and the count in the status strip, and WaitFor polls a condition for up to five seconds.
 * A timer closes every other open form so that a message box cannot block a test.
 */
using System;
using System.Windows.Forms;
using NUnit.Framework;
using ReadMoreAnalogInputs;

namespace Tests
{
    [TestFixture]
    public class MainFormTests
    {
        private MainForm form;
        private System.Windows.Forms.Timer dialogCloser;

        [SetUp]
        public void ShowForm()
        {
            // Channel n is expected to show entry n, so channel 0 shows 10 and channel 15 shows
            // 160. The variable is set before the form is built.
            System.Environment.SetEnvironmentVariable("PCI3001_ANALOG_INPUTS", "10,20,30,40,50,60,70,80,90,100,110,120,130,140,150,160");
            this.form = new MainForm();
            this.form.Show();
            // Processes the messages queued by Show, so the form's startup handling has run before
            // a test reads its controls.
            System.Windows.Forms.Application.DoEvents();

            // A message box from a broken job would wait for a click forever: closing it lets the
            // test fail instead.
            this.dialogCloser = new System.Windows.Forms.Timer();
            this.dialogCloser.Interval = 5000;
            this.dialogCloser.Tick += delegate
            {
                // The loop walks a copy of OpenForms, because closing a form removes it from the
                // live collection while it is being enumerated.
                foreach (System.Windows.Forms.Form dialog in new System.Collections.ArrayList(System.Windows.Forms.Application.OpenForms))
                {
                    if (dialog != this.form)
                    {
                        dialog.Close();
                    }
                }
            };
            this.dialogCloser.Start();
        }

        [TearDown]
        public void CloseForm()
        {
            // The settings test also calls this and then ShowForm in the middle of a run, so the
            // two methods must leave the fixture ready for each other.
            this.dialogCloser.Dispose();
            this.form.Close();
            this.form.Dispose();
        }

        private T Find<T>(System.String name) where T : System.Windows.Forms.Control
        {
            // Searches child controls at any depth and takes the first match. An unknown name
            // gives an empty array and throws on the index.
            return (T)this.form.Controls.Find(name, true)[0];
        }

        private System.String Value(System.Int32 channel)
        {
            // Column 2 of a channel row holds the level, or "Waiting data..." until one arrives.
            return Find<System.Windows.Forms.ListView>("channelsListView").Items[channel].SubItems[2].Text;
        }

        private static System.Boolean WaitFor(System.Func<System.Boolean> condition)
        {
            System.DateTime end = System.DateTime.Now.AddSeconds(5);
            // The loop pumps messages while it waits, because the form's updates reach the GUI
            // thread only through that loop, and here the GUI thread is the test thread.
            while (!condition() && System.DateTime.Now < end)
            {
                System.Windows.Forms.Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            // The condition is checked once more after the deadline, so the result is its last
            // value and not whether time ran out.
            return condition();
        }

        private System.Int32 Acquired()
        {
            System.String text = Find<System.Windows.Forms.StatusStrip>("mainStatusStrip").Items["statusToolStripStatusLabel"].Text;
            // A status such as "12 data acquired." gives 12. Any other text counts as 0.
            return text.EndsWith(" data acquired.") ? System.Int32.Parse(text.Split(' ')[0]) : 0;
        }

        private void SelectBoard()
        {
            Find<System.Windows.Forms.Button>("selectButton").PerformClick();
            Assert.IsTrue(Find<System.Windows.Forms.GroupBox>("readMoreAnalogInputsGroupBox").Enabled);
        }

        [Test]
        public void Start_ListsEachBoardOfTheDriver()
        {
            // PCI3001_BOARDS is set to 2 by the SetUpFixture of the Tests namespace, so the driver
            // reports boards 0 and 1.
            CollectionAssert.AreEqual(new System.String[] { "0", "1" }, (System.String[])Find<System.Windows.Forms.ComboBox>("boardSelectionComboBox").DataSource);
        }

        [Test]
        public void Select_OpensTheBoardAndEnablesTheReading()
        {
            Assert.IsFalse(Find<System.Windows.Forms.GroupBox>("readMoreAnalogInputsGroupBox").Enabled);
            SelectBoard();
        }

        [Test]
        public void InputMode_ListsSixteenOrEightChannels()
        {
            System.Windows.Forms.ListView channels = Find<System.Windows.Forms.ListView>("channelsListView");

            Assert.AreEqual(16, channels.Items.Count);
            Find<System.Windows.Forms.RadioButton>("differentialRadioButton").PerformClick();
            Assert.AreEqual(8, channels.Items.Count);
            Find<System.Windows.Forms.RadioButton>("singleEndedRadioButton").PerformClick();
            Assert.AreEqual(16, channels.Items.Count);
        }

        [Test]
        public void PollingRead_ShowsTheCheckedLevelsUntilStop()
        {
            SelectBoard();
            // Unchecking channel 1 leaves its row showing the waiting text while the other rows
            // get levels.
            Find<System.Windows.Forms.ListView>("channelsListView").Items[1].Checked = false;

            Find<System.Windows.Forms.Button>("startButton").PerformClick();
            // Waiting for at least two acquisitions makes sure the values were shown after more
            // than one read.
            Assert.IsTrue(WaitFor(() => Acquired() >= 2));
            Assert.AreEqual("10", Value(0));
            Assert.AreEqual("Waiting data...", Value(1));
            Assert.AreEqual("160", Value(15));
            Assert.IsFalse(Find<System.Windows.Forms.GroupBox>("boardSelectionGroupBox").Enabled);

            Find<System.Windows.Forms.Button>("stopButton").PerformClick();
            Assert.IsTrue(WaitFor(() => Find<System.Windows.Forms.Button>("startButton").Enabled));
            Assert.IsTrue(Find<System.Windows.Forms.GroupBox>("boardSelectionGroupBox").Enabled);
            System.Int32 acquired = Acquired();
            // Gives the worker time for one more acquisition after Stop. The count staying the
            // same shows that polling ended. A timeout is the expected outcome here, so the result
            // is ignored.
            WaitFor(() => Acquired() > acquired);
            Assert.AreEqual(acquired, Acquired());
        }

        [Test]
        public void InterruptRead_ShowsTheCheckedLevelsAtTheEndOfSequence()
        {
            SelectBoard();
            Find<System.Windows.Forms.RadioButton>("differentialRadioButton").PerformClick();
            Find<System.Windows.Forms.ListView>("channelsListView").Items[0].Checked = false;
            // The next read is expected to deliver its levels at the end of the sequence, per the
            // test name, not by polling.
            Find<System.Windows.Forms.RadioButton>("yesRadioButton").PerformClick();

            Find<System.Windows.Forms.Button>("readButton").PerformClick();
            // Differential mode lists channels 0 to 7, and channel 7 shows 80, the eighth entry.
            Assert.IsTrue(WaitFor(() => Value(7) == "80"));
            Assert.AreEqual("Waiting data...", Value(0));
            Assert.AreEqual("20", Value(1));
            Assert.IsTrue(WaitFor(() => Find<System.Windows.Forms.GroupBox>("boardSelectionGroupBox").Enabled));
            Assert.IsTrue(Find<System.Windows.Forms.GroupBox>("readMoreAnalogInputsGroupBox").Enabled);

            // A read that fails brings no interrupt: the form is freed once the error is shown.
            foreach (System.Windows.Forms.ListViewItem item in Find<System.Windows.Forms.ListView>("channelsListView").Items)
            {
                item.Checked = false;
            }
            // The error box is now closed after 100 ms. The modal click therefore returns quickly,
            // and the form's state can be checked right after it.
            this.dialogCloser.Interval = 100;
            Find<System.Windows.Forms.Button>("readButton").PerformClick();
            Assert.IsTrue(Find<System.Windows.Forms.GroupBox>("boardSelectionGroupBox").Enabled);
            Assert.IsTrue(Find<System.Windows.Forms.GroupBox>("readMoreAnalogInputsGroupBox").Enabled);
            Assert.IsFalse(Find<System.Windows.Forms.StatusStrip>("mainStatusStrip").Items["progressToolStripProgressBar"].Visible);
        }

        [Test]
        public void ConvertingTime_IsSavedOnClosingAndRestoredAtStart()
        {
            // The Settings class is reached by reflection, through its full name and its static
            // Default property.
            System.Configuration.ApplicationSettingsBase settings = (System.Configuration.ApplicationSettingsBase)typeof(MainForm).Assembly.GetType("ReadMoreAnalogInputs.Properties.Settings").GetProperty("Default").GetValue(null, null);
            // The stored value is saved here so the end of the test can put it back.
            System.String saved = (System.String)settings["convertingTime"];

            Find<System.Windows.Forms.TextBox>("convertingTimeTextBox").Text = "1234";
            CloseForm();
            // Reload rereads the stored settings, so the new form sees what closing the old one
            // wrote.
            settings.Reload();
            ShowForm();
            Assert.AreEqual("1234", Find<System.Windows.Forms.TextBox>("convertingTimeTextBox").Text);

            // Closing the form in TearDown saves this text, which restores the setting held before
            // the test.
            Find<System.Windows.Forms.TextBox>("convertingTimeTextBox").Text = saved;
        }
    }
}
