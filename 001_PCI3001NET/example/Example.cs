/*
 * Opens board 0, installs its interrupt routine and attaches a handler to each event, then runs
 * through the digital outputs, the digital inputs, single and interrupt-driven analog reads, a
 * three-sequence acquisition and the timer in turn. Each event handler prints its arguments and
 * releases a semaphore. The main thread waits on that semaphore for up to five seconds, so each
 * interrupt step must arrive before the next one starts. Every call's return code goes through
 * Check, which ends the process when the code is nonzero. A missing event ends the process with 1.
 */
using System;
using System.Threading;

namespace PCI3001_NET.Example {
    /// <summary>
    /// Opens board 0 and shows the library's calls once each; exits with the code of a call that
    /// fails.
    /// </summary>
    class Program {
        /// <summary>
        /// Each semaphore starts at zero and gains one count per event. Counts carry over, so an
        /// extra event would satisfy a later wait on the same semaphore.
        /// </summary>
        static SemaphoreSlim analogInput = new SemaphoreSlim(0), endOfSequence = new SemaphoreSlim(0), timer = new SemaphoreSlim(0);

        static void Check(string call, int result) {
            if (result != 0) {
                Console.WriteLine(call + " failed: " + result);
                // The process exit code is the failing call's own result: a call returning -3 ends
                // the process with -3.
                Environment.Exit(result);
            }
        }

        static void Await(SemaphoreSlim received, string name) {
            if (!received.Wait(5000)) {
                Console.WriteLine("No " + name + " received");
                Environment.Exit(1);
            }
        }

        static int Main() {
            byte status = 0;
            ushort value = 0;
            uint timerValue = 0;
            PCI3001 board = PCI3001.OpenBoard(0);

            if (board == null) {
                Console.WriteLine("Board 0 could not be opened");
                return 1;
            }
            // The routine is installed before any read that asks for an interrupt, and the
            // handlers are attached before the first such read.
            Check("SetBoardIntRoutine", board.SetBoardIntRoutine());
            board.AnalogInputEventReceived += (source, args) => { Console.WriteLine("AnalogInputEventReceived: mask 0x{0:X2}, {1} value", args.InterruptMask, args.ArgsSize); analogInput.Release(); };
            board.EndOfSequenceEventReceived += (source, args) => { Console.WriteLine("EndOfSequenceEventReceived: {0} {1}", args.Args[0], args.Args[1]); endOfSequence.Release(); };
            board.TimerEventReceived += (source, args) => { Console.WriteLine("TimerEventReceived: mask 0x{0:X2}", args.InterruptMask); timer.Release(); };
            board.PldFifoOverflowEventReceived += source => Console.WriteLine("PldFifoOverflowEventReceived");

            // With the output memory on, each Set1DigitalOutputOn adds to the outputs already set.
            // Outputs 0 and 2 therefore read 0x5 together, then 0x4 once output 0 is cleared.
            Check("SetDigitalOutputMemoryOn", board.SetDigitalOutputMemoryOn());
            Check("Set1DigitalOutputOn", board.Set1DigitalOutputOn(0));
            Check("Set1DigitalOutputOn", board.Set1DigitalOutputOn(2));
            Check("Get4DigitalOutputsStatus", board.Get4DigitalOutputsStatus(ref status));
            Console.WriteLine("Digital outputs 0 and 2 on: 0x{0:X}", status);
            Check("Set1DigitalOutputOff", board.Set1DigitalOutputOff(0));
            Check("Get4DigitalOutputsStatus", board.Get4DigitalOutputsStatus(ref status));
            Console.WriteLine("Digital output 0 off: 0x{0:X}", status);

            Check("Read4DigitalInputs", board.Read4DigitalInputs(ref status));
            Console.WriteLine("Digital inputs: 0x{0:X}", status);

            // A last argument of 0 writes the level into value at once. The next call passes 1 and
            // leaves the level to AnalogInputEventReceived instead.
            Check("Read1AnalogInput", board.Read1AnalogInput(0, 0, 0, 10, 0, ref value));
            Console.WriteLine("Analog input 0: {0}", value);
            Check("Read1AnalogInput", board.Read1AnalogInput(0, 0, 0, 10, 1, ref value));
            Await(analogInput, "AnalogInputEventReceived");

            // Reads channels 0 and 1 as one sequence, three sequences in all, with an
            // end-of-sequence event after each one. The loop below waits for all three events
            // before stopping.
            Check("InitAndStartAnalogInputSequence", board.InitAndStartAnalogInputSequence(3, 1, 2, new byte[] { 0, 1 }, new byte[2], new byte[2], 10, 0, 0, 0));
            for (int i = 0; i < 3; i++) {
                Await(endOfSequence, "EndOfSequenceEventReceived");
            }
            Check("StopAnalogAcquisition", board.StopAnalogAcquisition());
            // Three sequences of two channels give six values, so data holds the whole run.
            ushort[] data = new ushort[6];
            int count = board.ReadSequenceData((uint)data.Length, data);
            // A negative count is an error code and goes to Check. Zero or more is the number of
            // values written into data.
            if (count < 0) {
                Check("ReadSequenceData", count);
            }
            // Only the first count entries are joined, so slots that were never filled are not
            // printed.
            Console.WriteLine("Sequence data: " + string.Join(" ", Array.ConvertAll(data, v => v.ToString()), 0, count));

            // The value is read after the first timer event, and the timer is stopped before Main
            // returns 0.
            Check("InitAndStartTimer", board.InitAndStartTimer(1000, 1));
            Await(timer, "TimerEventReceived");
            Check("ReadTimerValue", board.ReadTimerValue(ref timerValue));
            Console.WriteLine("Timer value: {0}", timerValue);
            Check("StopTimer", board.StopTimer());
            return 0;
        }
    }
}
