/*
 * NUnit tests check the PCI3001 wrapper call by call against values set through environment
 * variables: the board count, the analog level of each channel and the digital inputs. The
 * SetUpFixture sets the board count before any test in the namespace runs. Each test opens board 0
 * with its interrupt routine installed. TearDown then stops the timer and the acquisition and
 * resets the routine. Events are awaited with SpinWait, an AutoResetEvent or short sleeps, with
 * five-second limits, and counters shared with handler threads use Interlocked. The tests check
 * that good arguments return 0 and that bad ones return a nonzero code.
 */
using System;
using System.Threading;
using NUnit.Framework;
using PCI3001_NET;

namespace Tests {
    /// <summary>
    /// PCI3001 counts the boards once per process, so the stand-in's board count is set before any
    /// test uses it.
    /// </summary>
    [SetUpFixture]
    public class StandInDriver {
        [SetUp]
        public void SetBoardCount() {
            // Both fixtures in the namespace, the form tests included, then see boards 0 and 1.
            Environment.SetEnvironmentVariable("PCI3001_BOARDS", "2");
        }
    }

    [TestFixture]
    public class PCI3001Tests {
        private PCI3001 board;

        [SetUp]
        public void OpenBoard() {
            // Channel n reads entry n, and empty entries read 0: channel 3 reads 0 and channel 8
            // reads 900.
            Environment.SetEnvironmentVariable("PCI3001_ANALOG_INPUTS", "100,200,300,,500,,,,900");
            // 0x5 sets inputs 0 and 2, so input 2 reads 1 and input 1 reads 0.
            Environment.SetEnvironmentVariable("PCI3001_DIGITAL_INPUTS", "0x5");
            board = PCI3001.OpenBoard(0);
            Assert.AreEqual(0, board.SetBoardIntRoutine());
        }

        [TearDown]
        public void StopBoard() {
            // Each stop runs whether or not the test started anything, and the return codes are
            // ignored.
            board.StopTimer();
            board.StopAnalogAcquisition();
            board.ResetBoardIntRoutine();
        }

        [Test]
        public void OpenBoard_OpensEachBoardOfTheDriverAndNullOutOfRange() {
            Assert.AreEqual(2, PCI3001.GetBoardNumber());
            Assert.IsNotNull(PCI3001.OpenBoard(1));
            // Valid numbers run from 0 to GetBoardNumber() - 1. Both 2 and -1 give null rather
            // than an exception.
            Assert.IsNull(PCI3001.OpenBoard(2));
            Assert.IsNull(PCI3001.OpenBoard(-1));
        }

        [Test]
        public void Interrupts_RaiseTheEventOfTheirSourceUntilTheRoutineIsReset() {
            int analog = 0, sequence = 0, timer = 0, overflow = 0;
            ushort value = 0;
            board.AnalogInputEventReceived += (source, args) => Interlocked.Increment(ref analog);
            board.EndOfSequenceEventReceived += (source, args) => Interlocked.Increment(ref sequence);
            board.TimerEventReceived += (source, args) => Interlocked.Increment(ref timer);
            board.PldFifoOverflowEventReceived += source => Interlocked.Increment(ref overflow);

            Assert.AreEqual(0, board.Read1AnalogInput(0, 0, 0, 10, 1, ref value));
            // One read with the interrupt flag raises exactly one analog event. The count is
            // checked again later to show that no other call raised one.
            Assert.IsTrue(SpinWait.SpinUntil(() => analog == 1, 5000));
            Assert.AreEqual(0, board.InitAndStartTimer(1000, 1));
            Assert.IsTrue(SpinWait.SpinUntil(() => timer > 0, 5000));
            board.StopTimer();
            // A sequence without end that is never read fills the FIFO.
            Assert.AreEqual(0, board.InitAndStartAnalogInputSequence(0, 10, 16, new byte[16], new byte[16], new byte[16], 10, 0, 0, 0));
            Assert.IsTrue(SpinWait.SpinUntil(() => overflow == 1, 5000));
            Assert.Greater(sequence, 0);
            Assert.AreEqual(1, analog);

            Assert.AreEqual(0, board.ResetBoardIntRoutine());
            // Lets events already queued before the reset be delivered before the baseline count
            // is taken.
            Thread.Sleep(100);
            int before = analog + sequence + timer + overflow;
            board.Read1AnalogInput(0, 0, 0, 10, 1, ref value);
            board.InitAndStartTimer(1000, 1);
            board.InitAndStartAnalogInputSequence(0, 1, 16, new byte[16], new byte[16], new byte[16], 10, 0, 0, 0);
            Thread.Sleep(300);
            // Each of the three calls raised its event before the reset, and none of them does
            // after it.
            Assert.AreEqual(before, analog + sequence + timer + overflow);
        }

        [Test]
        public void AnalogInputMode_IsKeptAndLimitsTheChannels() {
            byte mode = 0;
            ushort value = 0;

            Assert.AreEqual(0, board.GetAnalogInputMode(ref mode));
            // Mode 1 is the starting mode and allows channel 15. Mode 2 allows only channels 0 to
            // 7, so channel 8 fails.
            Assert.AreEqual(1, mode);
            Assert.AreEqual(0, board.Read1AnalogInput(15, 0, 0, 10, 0, ref value));
            Assert.AreEqual(0, board.SetAnalogInputMode(2));
            Assert.AreEqual(0, board.GetAnalogInputMode(ref mode));
            Assert.AreEqual(2, mode);
            Assert.AreNotEqual(0, board.Read1AnalogInput(8, 0, 0, 10, 0, ref value));
            // An invalid mode is rejected and leaves the mode at 2.
            Assert.AreNotEqual(0, board.SetAnalogInputMode(3));
            Assert.AreEqual(0, board.GetAnalogInputMode(ref mode));
            Assert.AreEqual(2, mode);
        }

        [Test]
        public void Read1AnalogInput_GivesTheLevelOrLeavesItToTheInterrupt() {
            ushort value = 0;
            AutoResetEvent received = new AutoResetEvent(false);
            UInt32 size = 0;
            board.AnalogInputEventReceived += (source, args) => { size = args.ArgsSize; received.Set(); };

            Assert.AreEqual(0, board.Read1AnalogInput(2, 0, 0, 10, 0, ref value));
            Assert.AreEqual(300, value);
            // With the interrupt flag, value is not written and keeps 300 from the last read. The
            // event reports one value.
            Assert.AreEqual(0, board.Read1AnalogInput(8, 0, 0, 10, 1, ref value));
            Assert.IsTrue(received.WaitOne(5000));
            Assert.AreEqual(1, size);
            Assert.AreEqual(300, value);
        }

        [Test]
        public void ReadMoreAnalogInputs_GivesTheLevelsOfTheChannelsAsked() {
            ushort[] values = new ushort[3];
            UInt16[] received = null;
            board.EndOfSequenceEventReceived += (source, args) => received = (UInt16[])args.Args.Clone();

            // Values come back in the order asked, so channels 4, 0 and 3 give 500, 100 and 0.
            Assert.AreEqual(0, board.ReadMoreAnalogInputs(3, new byte[] { 4, 0, 3 }, new byte[3], new byte[3], 10, 0, values));
            CollectionAssert.AreEqual(new ushort[] { 500, 100, 0 }, values);
            // A count of 0 and a channel of 16 are both rejected.
            Assert.AreNotEqual(0, board.ReadMoreAnalogInputs(0, new byte[1], new byte[1], new byte[1], 10, 0, values));
            Assert.AreNotEqual(0, board.ReadMoreAnalogInputs(1, new byte[] { 16 }, new byte[1], new byte[1], 10, 0, values));

            // With the interrupt flag, the levels arrive in the end-of-sequence event's Args in
            // the order asked: 900 for channel 8, then 200 for channel 1.
            Assert.AreEqual(0, board.ReadMoreAnalogInputs(2, new byte[] { 8, 1 }, new byte[2], new byte[2], 10, 1, values));
            Assert.IsTrue(SpinWait.SpinUntil(() => received != null, 5000));
            Assert.AreEqual(900, received[0]);
            Assert.AreEqual(200, received[1]);

            // More samples than the 16 Args starts with, here a channel read twice.
            byte[] channels = new byte[17];
            channels[16] = 8;
            received = null;
            // The sixteen zeros read channel 0 (100), and the last entry reads channel 8 (900), so
            // Args must grow past 16 entries.
            Assert.AreEqual(0, board.ReadMoreAnalogInputs(17, channels, new byte[17], new byte[17], 10, 1, new ushort[17]));
            Assert.IsTrue(SpinWait.SpinUntil(() => received != null, 5000));
            Assert.AreEqual(100, received[15]);
            Assert.AreEqual(900, received[16]);
        }

        [Test]
        public void Sequence_RaisesEndOfSequenceEventsKeepsItsDataAndStops() {
            int events = 0;
            UInt16[] last = null;
            ushort[] data = new ushort[10];
            board.EndOfSequenceEventReceived += (source, args) => { last = (UInt16[])args.Args.Clone(); Interlocked.Increment(ref events); };

            // Four sequences of channels 1 and 4, with an event every second sequence, give two
            // events and eight values.
            Assert.AreEqual(0, board.InitAndStartAnalogInputSequence(4, 2, 2, new byte[] { 1, 4 }, new byte[2], new byte[2], 10, 0, 0, 0));
            Assert.IsTrue(SpinWait.SpinUntil(() => events == 2, 5000));
            Assert.AreEqual(200, last[0]);
            Assert.AreEqual(500, last[1]);
            // The return is the count written, 8 here. Slots past it keep their zeros, and a
            // second call finds nothing left.
            Assert.AreEqual(8, board.ReadSequenceData(10, data));
            CollectionAssert.AreEqual(new ushort[] { 200, 500, 200, 500, 200, 500, 200, 500, 0, 0 }, data);
            Assert.AreEqual(0, board.ReadSequenceData(10, data));
            // A buffer size of 0 gives a negative error code.
            Assert.Less(board.ReadSequenceData(0, data), 0);
            // An event interval of 0 is rejected.
            Assert.AreNotEqual(0, board.InitAndStartAnalogInputSequence(1, 0, 2, new byte[] { 1, 4 }, new byte[2], new byte[2], 10, 0, 0, 0));

            // An endless one-channel sequence with an event after every sequence runs until more
            // than three events arrive.
            Assert.AreEqual(0, board.InitAndStartAnalogInputSequence(0, 1, 1, new byte[1], new byte[1], new byte[1], 1000, 0, 0, 0));
            Assert.IsTrue(SpinWait.SpinUntil(() => events > 3, 5000));
            Assert.AreEqual(0, board.StopAnalogAcquisition());
            // Drains the data gathered before the stop. After the sleep, no new data shows that
            // acquisition really ended.
            while (board.ReadSequenceData(10, data) > 0) {
            }
            Thread.Sleep(50);
            Assert.AreEqual(0, board.ReadSequenceData(10, data));
        }

        [Test]
        public void DigitalInputs_AreReadOneOrFourAtATime() {
            byte value = 0;

            Assert.AreEqual(0, board.Read4DigitalInputs(ref value));
            Assert.AreEqual(0x5, value);
            Assert.AreEqual(0, board.Read1DigitalInput(2, ref value));
            Assert.AreEqual(1, value);
            Assert.AreEqual(0, board.Read1DigitalInput(1, ref value));
            Assert.AreEqual(0, value);
            // Only inputs 0 to 3 exist, so input 4 is rejected.
            Assert.AreNotEqual(0, board.Read1DigitalInput(4, ref value));
        }

        [Test]
        public void DigitalOutputs_AddToTheOutputsOnlyWithTheMemoryOn() {
            byte status = 0;

            // With the memory off, each set replaces the outputs, so after output 0 and then
            // output 2 only 0x4 remains.
            Assert.AreEqual(0, board.Set1DigitalOutputOn(0));
            Assert.AreEqual(0, board.Set1DigitalOutputOn(2));
            Assert.AreEqual(0, board.Get4DigitalOutputsStatus(ref status));
            Assert.AreEqual(0x4, status);
            Assert.AreEqual(0, board.SetDigitalOutputMemoryOn());
            // With the memory on, outputs add up. The earlier 0x4, plus 0x9 and output 1, minus
            // output 2, gives 0xB. Turning off 0x3 then leaves 0x8.
            Assert.AreEqual(0, board.Set4DigitalOutputsOn(0x9));
            Assert.AreEqual(0, board.Set1DigitalOutputOn(1));
            Assert.AreEqual(0, board.Set1DigitalOutputOff(2));
            Assert.AreEqual(0, board.Get4DigitalOutputsStatus(ref status));
            Assert.AreEqual(0xB, status);
            Assert.AreEqual(0, board.Set4DigitalOutputsOff(0x3));
            Assert.AreEqual(0, board.Get1DigitalOutputStatus(3, ref status));
            Assert.AreEqual(1, status);
            Assert.AreEqual(0, board.Get1DigitalOutputStatus(0, ref status));
            Assert.AreEqual(0, status);
            Assert.AreEqual(0, board.SetDigitalOutputMemoryOff());
            // With the memory off again, 0x2 replaces the 0x8 instead of adding to it.
            Assert.AreEqual(0, board.Set4DigitalOutputsOn(0x2));
            Assert.AreEqual(0, board.Get4DigitalOutputsStatus(ref status));
            Assert.AreEqual(0x2, status);
            Assert.AreNotEqual(0, board.Set1DigitalOutputOn(4));
        }

        [Test]
        public void Timer_CountsDownReloadsTheValueWrittenAndStops() {
            int events = 0;
            UInt32 value = 0;
            board.TimerEventReceived += (source, args) => Interlocked.Increment(ref events);

            // The timer counts down from 20000, so a read right after the start is at most that.
            Assert.AreEqual(0, board.InitAndStartTimer(20000, 1));
            Assert.AreEqual(0, board.ReadTimerValue(ref value));
            Assert.LessOrEqual(value, 20000);
            // The written value takes effect at the reload after the first event, so a read after
            // that event is above 20000.
            Assert.AreEqual(0, board.WriteTimerValue(10000000));
            Assert.IsTrue(SpinWait.SpinUntil(() => events == 1, 5000));
            Assert.AreEqual(0, board.ReadTimerValue(ref value));
            Assert.Greater(value, 20000);
            Assert.AreEqual(0, board.StopTimer());
            UInt32 stopped = 0;
            // Two reads 20 ms apart after the stop must match, which shows the count no longer
            // moves. The first sleep gives the stop time to take effect.
            Thread.Sleep(20);
            board.ReadTimerValue(ref stopped);
            Thread.Sleep(20);
            Assert.AreEqual(0, board.ReadTimerValue(ref value));
            Assert.AreEqual(stopped, value);
        }
    }
}
