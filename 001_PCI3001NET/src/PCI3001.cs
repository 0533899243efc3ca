/*
 * Wraps the native PCI3001.dll board driver for .NET: a set of P/Invoke declarations maps each
 * driver entry point, and the PCI3001 class holds one opened board handle and passes it to every
 * call. Boards are counted once, when the type is first used, and OpenBoard checks an index
 * against that count before opening a handle. After SetBoardIntRoutine registers a managed
 * callback, the driver reports interrupts through InterruptFunction, which decodes the mask and
 * raises one of four .NET events with argument objects that are reused. The finalizer closes the
 * handle.
 */
using System;
using System.Runtime.InteropServices;

namespace PCI3001_NET {
    /// <summary>
    /// Carries the state of an analog-input interrupt (mask bit 0x08); each PCI3001 keeps one
    /// instance and overwrites its fields on every such interrupt, so a handler that keeps values
    /// must copy them before the next one arrives.
    /// </summary>
    public class AnalogInputEventArgs {
        public byte FifoOverflow;
        public UInt32 InterruptMask;
        /// <summary>
        /// Holds the sample count the driver reported; unlike EndOfSequenceEventArgs, no sample
        /// data is copied into this type.
        /// </summary>
        public UInt32 ArgsSize;
    } 

    /// <summary>
    /// Static extern declarations for the driver entry points; the PCI3001 class forwards its
    /// handle to these and adds no checks of its own.
    /// </summary>
    public class DllImport {
        /// <summary>
        /// Signature the driver calls on an interrupt, using the cdecl convention; for
        /// end-of-sequence interrupts InterruptFunction reads args as argsSize 16-bit samples, that
        /// is argsSize*2 bytes.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void InterruptFunctionEventHandler(IntPtr handle, byte overflow, byte mask, IntPtr args, UInt32 argsSize);

        /// <summary>
        /// Inside a class that is itself named DllImport, the short name would resolve to this
        /// class, so each attribute spells out its full namespace. OpenBoard and GetBoardNumber
        /// treat a status of 0 as success and any other value as failure.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PCI3001.dll")]
        public static extern short i_PCI3001_GetNumberOfBoards(ref byte boardNumber);

        [System.Runtime.InteropServices.DllImport("PCI3001.dll")]
        public static extern short i_PCI3001_OpenBoardViaIndex(byte index, ref IntPtr deviceHandle);

        [System.Runtime.InteropServices.DllImport("PCI3001.dll")]
        public static extern short i_PCI3001_CloseBoard(IntPtr deviceHandle);

        [System.Runtime.InteropServices.DllImport("PCI3001.dll")]
        public static extern short i_PCI3001_SetBoardIntRoutine(IntPtr h_DeviceHandle,
            [MarshalAs(UnmanagedType.FunctionPtr)] DllImport.InterruptFunctionEventHandler interruptFunction);

        [System.Runtime.InteropServices.DllImport("PCI3001.dll")]
        public static extern short i_PCI3001_ResetBoardIntRoutine(IntPtr h_DeviceHandle);

        [System.Runtime.InteropServices.DllImport("PCI3001.dll")]
        public static extern short i_PCI3001_SetAnalogInputMode(IntPtr deviceHandle, byte inputMode);

        [System.Runtime.InteropServices.DllImport("PCI3001.dll")]
        public static extern short i_PCI3001_GetAnalogInputMode(IntPtr deviceHandle, ref byte inputMode);

        [System.Runtime.InteropServices.DllImport("PCI3001.dll")]
        public static extern short i_PCI3001_Read1AnalogInput(IntPtr deviceHandle, byte channel, byte gain, byte polarity, ushort convertingTime, byte interruptFlag, ref ushort channelValue);

        /// <summary>
        /// Arrays are marshaled as pointers to their first elements with no length, so the number
        /// of entries the driver uses is carried only by channelCount.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PCI3001.dll")]
        public static extern short i_PCI3001_ReadMoreAnalogInputs(IntPtr deviceHandle, byte channelCount, byte[] channelArray, byte[] gainArray, byte[] polarityArray, ushort convertingTime, byte interruptFlag, ushort[] channelValues);
        
        [System.Runtime.InteropServices.DllImport("PCI3001.dll")]
        public static extern short i_PCI3001_InitAndStartAnalogInputSequence(IntPtr deviceHandle, UInt32 sequenceCount, UInt32 sequenceBeforeInterrupt, byte channelCount, byte[] channelArray, byte[] gainArray, byte[] polarityArray, short convertingTime, byte delayMode, UInt32 delayTime, byte extTriggerMode);
        
        [System.Runtime.InteropServices.DllImport("PCI3001.dll")]
        public static extern short i_PCI3001_StopAnalogAcquisition(IntPtr deviceHandle);

        /// <summary>
        /// Unlike the other entry points, this one returns a 32-bit value; size is the number of
        /// UInt16 entries, not bytes.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PCI3001.dll")]
        public static extern Int32 l_PCI3001_ReadSequenceData(IntPtr deviceHandle, UInt32 size, UInt16[] data);
        
        [System.Runtime.InteropServices.DllImport("PCI3001.dll")]
        public static extern short i_PCI3001_SetDigitalOutputMemoryOn(IntPtr deviceHandle);

        [System.Runtime.InteropServices.DllImport("PCI3001.dll")]
        public static extern short i_PCI3001_SetDigitalOutputMemoryOff(IntPtr deviceHandle);

        [System.Runtime.InteropServices.DllImport("PCI3001.dll")]
        public static extern short i_PCI3001_Read1DigitalInput(IntPtr deviceHandle, byte channel, ref byte value);

        [System.Runtime.InteropServices.DllImport("PCI3001.dll")]
        public static extern short i_PCI3001_Read4DigitalInputs(IntPtr deviceHandle, ref byte value);

        [System.Runtime.InteropServices.DllImport("PCI3001.dll")]
        public static extern short i_PCI3001_Set1DigitalOutputOn(IntPtr deviceHandle, byte channel);

        [System.Runtime.InteropServices.DllImport("PCI3001.dll")]
        public static extern short i_PCI3001_Set1DigitalOutputOff(IntPtr deviceHandle, byte channel);

        [System.Runtime.InteropServices.DllImport("PCI3001.dll")]
        public static extern short i_PCI3001_Set4DigitalOutputsOn(IntPtr deviceHandle, byte mask);

        [System.Runtime.InteropServices.DllImport("PCI3001.dll")]
        public static extern short i_PCI3001_Set4DigitalOutputsOff(IntPtr deviceHandle, byte mask);

        [System.Runtime.InteropServices.DllImport("PCI3001.dll")]
        public static extern short i_PCI3001_Get1DigitalOutputStatus(IntPtr deviceHandle, byte channel, ref byte outputStatus);

        [System.Runtime.InteropServices.DllImport("PCI3001.dll")]
        public static extern short i_PCI3001_Get4DigitalOutputsStatus(IntPtr deviceHandle, ref byte outputsStatus);
        
        [System.Runtime.InteropServices.DllImport("PCI3001.dll")]
        public static extern short i_PCI3001_InitAndStartTimer(IntPtr deviceHandle, UInt32 delayValue, byte interruptFlag);
        
        [System.Runtime.InteropServices.DllImport("PCI3001.dll")]
        public static extern short i_PCI3001_StopTimer(IntPtr deviceHandle);

        [System.Runtime.InteropServices.DllImport("PCI3001.dll")]
        public static extern short i_PCI3001_ReadTimerValue(IntPtr deviceHandle, ref UInt32 readValue);

        [System.Runtime.InteropServices.DllImport("PCI3001.dll")]
        public static extern short i_PCI3001_WriteTimerValue(IntPtr deviceHandle, UInt32 writeValue);
    }

    /// <summary>
    /// Args starts with 16 samples and grows when an end-of-sequence interrupt delivers more.
    /// </summary>
    public class EndOfSequenceEventArgs {
        /// <summary>
        /// Filled only on interrupts with mask bit 0x01; the same instance is passed to every
        /// end-of-sequence event of one board.
        /// </summary>
        public byte FifoOverflow;
        public UInt32 InterruptMask;
        public UInt32 ArgsSize;
        public UInt16[] Args;

        public EndOfSequenceEventArgs() {
            // With 16 entries to start, interrupts that deliver up to 16 samples allocate no new
            // array.
            Args = new UInt16[16];
        }
    } 

    public class PCI3001 {
        /// <summary>
        /// Set once by the static constructor; boards added after the type is first used are not
        /// counted, so OpenBoard rejects their indexes.
        /// </summary>
        private static int boardCount = 0;
        private int index;
        private IntPtr handle;
        private TimerEventArgs timerEventArgs;
        private AnalogInputEventArgs analogInputEventArgs;
        private EndOfSequenceEventArgs endOfSequenceEventArgs;
        /// <summary>
        /// Keeping the delegate in a field leaves it reachable for as long as this object lives, so
        /// the function pointer given to the driver refers to a live delegate.
        /// </summary>
        private DllImport.InterruptFunctionEventHandler interruptFunctionHandler;

        public delegate void TimerEventHandler(object source, TimerEventArgs args);
        public event TimerEventHandler TimerEventReceived;

        public delegate void EndOfSequenceEventHandler(object source, EndOfSequenceEventArgs args);
        public event EndOfSequenceEventHandler EndOfSequenceEventReceived;

        public delegate void AnalogInputEventHandler(object source, AnalogInputEventArgs args);
        public event AnalogInputEventHandler AnalogInputEventReceived;
        
        public delegate void PldFifoOverflowEventHandler(object source);
        public event PldFifoOverflowEventHandler PldFifoOverflowEventReceived;

        /// <summary>
        /// A failing count makes the type initializer throw, which surfaces as a
        /// TypeInitializationException and leaves the PCI3001 type unusable for the rest of the
        /// process; the message then ends in -1.
        /// </summary>
        static PCI3001() {
            if ((boardCount = GetBoardNumber()) == -1) {
                throw new Exception("PCI3001-GetBoardNumber error:" + boardCount);
            }
        }

        /// <summary>
        /// Private, so OpenBoard is the only way to get an instance; index and handle start as -1
        /// and IntPtr.Zero until it sets them.
        /// </summary>
        private PCI3001() {
            index = -1;
            handle = IntPtr.Zero;
            
            timerEventArgs = new TimerEventArgs();
            analogInputEventArgs = new AnalogInputEventArgs();
            endOfSequenceEventArgs = new EndOfSequenceEventArgs();
            // Created once per board, so every SetBoardIntRoutine call registers the same
            // delegate.
            interruptFunctionHandler = new DllImport.InterruptFunctionEventHandler(InterruptFunction);
            
            GC.KeepAlive(interruptFunctionHandler);
        }

        /// <summary>
        /// Runs when the garbage collector finalizes the object; the handle is closed here and
        /// nowhere else in this class.
        /// </summary>
        ~PCI3001() {
            DllImport.i_PCI3001_CloseBoard(handle);
            index = -1;
            handle = IntPtr.Zero;
        }

        /// <summary>
        /// Returns null both for an index outside 0..boardCount-1 and for a driver failure, logging
        /// which one to the console; e.g. with 2 boards, index 2 is rejected before the driver is
        /// called.
        /// </summary>
        public static PCI3001 OpenBoard(int index) {
            IntPtr handle = IntPtr.Zero;

            if (index < 0 || index >= boardCount) {
                Console.WriteLine("index not valid");
                return null;
            }

            // Because boardCount comes from a byte and index is below it, the cast to byte cannot
            // wrap.
            if (DllImport.i_PCI3001_OpenBoardViaIndex((byte)index, ref handle) != 0) {
                Console.WriteLine("i_PCI3001_OpenBoardViaIndex failed");
                return null;
            }

            // The object initializer assigns the private fields after the private constructor has
            // set their defaults.
            return new PCI3001() { index = index, handle = handle, };
        }

        /// <summary>
        /// Returns the driver's count (0 to 255), or -1 when the driver reports a nonzero status.
        /// </summary>
        public static int GetBoardNumber() {
            byte boardNumber = 0;

            if (DllImport.i_PCI3001_GetNumberOfBoards(ref boardNumber) != 0) {
                return -1;
            }

            return boardNumber;
        }

        /// <summary>
        /// With no subscribers the notification is dropped; this event carries no arguments.
        /// </summary>
        protected virtual void OnPldFifoOverflowEventReceived() {
            if (PldFifoOverflowEventReceived != null) {
                PldFifoOverflowEventReceived(this);
            }
        }

        /// <summary>
        /// Checks mask bits in the fixed order 0x04, 0x08, 0x01, 0x10 and handles only the first
        /// one set; e.g. mask 0x09 raises only the analog-input event, and the end-of-sequence bit
        /// in it is ignored.
        /// </summary>
        private void InterruptFunction(IntPtr handle, byte overflow, byte mask, IntPtr args, UInt32 argsSize) {
            if ((mask & 0x04) != 0) {
                OnPldFifoOverflowEventReceived();
                return;
            }
                        
            if ((mask & 0x08)!= 0) {
                analogInputEventArgs.InterruptMask = mask;
                analogInputEventArgs.FifoOverflow = overflow;
                analogInputEventArgs.ArgsSize = argsSize;
                OnAnalogInputEventReceived(analogInputEventArgs);
                return;
            }
                        
            if ((mask & 0x01) == 1) {
                // Two bytes per sample: argsSize 3 copies 6 bytes from the driver's buffer.
                byte[] data = new byte[(int)argsSize*2];
                endOfSequenceEventArgs.InterruptMask = mask;
                endOfSequenceEventArgs.FifoOverflow = overflow;
                endOfSequenceEventArgs.ArgsSize= argsSize;
                Marshal.Copy(args, data, 0, (int)argsSize*2);
                // The array only grows: argsSize 20 replaces the 16-entry array with 20 entries,
                // and a later argsSize 5 reuses those 20.
                if (endOfSequenceEventArgs.Args.Length < argsSize) {
                    endOfSequenceEventArgs.Args = new UInt16[argsSize];
                }
                // Only the first argsSize entries are fresh, the rest keep values from earlier
                // interrupts.
                for (int i = 0; i < (int)argsSize; i++) {
                    // BitConverter reads each pair of bytes in the machine's byte order.
                    endOfSequenceEventArgs.Args[i] = BitConverter.ToUInt16(data, i * 2);
                }
                OnEndOfSequenceEventReceived(endOfSequenceEventArgs);
                return;
            }
                        
            // Timer interrupts fill no sample data, so args and argsSize are ignored here.
            if ((mask & 0x10) != 0) {
                timerEventArgs.InterruptMask = mask;
                timerEventArgs.FifoOverflow = overflow;
                OnTimerEventReceived(timerEventArgs);
                return;
            }
        }

        /// <summary>
        /// Hands the cached delegate to the driver; from then on interrupts for this handle arrive
        /// in InterruptFunction. Returns the driver's status.
        /// </summary>
        public int SetBoardIntRoutine() {
            return DllImport.i_PCI3001_SetBoardIntRoutine(handle, interruptFunctionHandler);
        }

        /// <summary>
        /// Unregisters the callback for this handle; the delegate itself remains held by the field.
        /// </summary>
        public int ResetBoardIntRoutine() {
            return DllImport.i_PCI3001_ResetBoardIntRoutine(handle);
        }

        protected virtual void OnAnalogInputEventReceived(AnalogInputEventArgs eventArgs) {
            if (AnalogInputEventReceived != null) {
                AnalogInputEventReceived(this, eventArgs);
            }
        }

        protected virtual void OnEndOfSequenceEventReceived(EndOfSequenceEventArgs eventArgs) {
            if (EndOfSequenceEventReceived != null) {
                EndOfSequenceEventReceived(this, eventArgs);
            }
        }

        protected virtual void OnTimerEventReceived(TimerEventArgs eventArgs) {
            if (TimerEventReceived != null) {
                TimerEventReceived(this, eventArgs);
            }
        }

        /// <summary>
        /// Like the other instance methods, forwards the stored handle and widens the driver's
        /// short status to int without interpreting it.
        /// </summary>
        public int SetAnalogInputMode(byte inputMode) {
            return DllImport.i_PCI3001_SetAnalogInputMode(handle, inputMode);
        }

        public int GetAnalogInputMode(ref byte inputMode) {
            return DllImport.i_PCI3001_GetAnalogInputMode(handle, ref inputMode);
        }

        public int Read1AnalogInput(byte channel, byte gain, byte polarity, ushort convertingTime, byte interruptFlag, ref ushort channelValue) {
            return DllImport.i_PCI3001_Read1AnalogInput(handle, channel, gain, polarity, convertingTime, interruptFlag, ref channelValue);
        }

        /// <summary>
        /// channelValues receives the results in place, since the array is passed by pointer rather
        /// than returned.
        /// </summary>
        public int ReadMoreAnalogInputs(byte channelCount, byte[] channelArray, byte[] gainArray, byte[] polarityArray, ushort convertingTime, byte interruptFlag, ushort[] channelValues) {
            return DllImport.i_PCI3001_ReadMoreAnalogInputs(handle, channelCount, channelArray, gainArray, polarityArray, convertingTime, interruptFlag, channelValues);
        }
        
        public int InitAndStartAnalogInputSequence(UInt32 sequenceCount, UInt32 sequenceBeforeInterrupt, byte channelCount, byte[] channelArray, byte[] gainArray, byte[] polarityArray, short convertingTime, byte delayMode, UInt32 delayTime, byte extTriggerMode) {
            return DllImport.i_PCI3001_InitAndStartAnalogInputSequence(handle, sequenceCount, sequenceBeforeInterrupt, channelCount, channelArray, gainArray, polarityArray, convertingTime, delayMode, delayTime, extTriggerMode);
        }

        public int StopAnalogAcquisition() {
            return DllImport.i_PCI3001_StopAnalogAcquisition(handle);
        }

        /// <summary>
        /// The caller supplies the buffer; size states how many entries the driver may fill.
        /// </summary>
        public int ReadSequenceData(UInt32 size, UInt16[] data) {
            return DllImport.l_PCI3001_ReadSequenceData(handle, size, data);
        }

        public int SetDigitalOutputMemoryOn() {
            return DllImport.i_PCI3001_SetDigitalOutputMemoryOn(handle);
        }

        public int SetDigitalOutputMemoryOff() {
            return DllImport.i_PCI3001_SetDigitalOutputMemoryOff(handle);
        }

        public int Read1DigitalInput(byte channel, ref byte value) {
            return DllImport.i_PCI3001_Read1DigitalInput(handle, channel, ref value);
        }

        public int Read4DigitalInputs(ref byte value) {
            return DllImport.i_PCI3001_Read4DigitalInputs(handle, ref value);
        }

        public int Set1DigitalOutputOn(byte channel) {
            return DllImport.i_PCI3001_Set1DigitalOutputOn(handle, channel);
        }

        public int Set1DigitalOutputOff(byte channel) {
            return DllImport.i_PCI3001_Set1DigitalOutputOff(handle, channel);
        }

        /// <summary>
        /// Each bit of mask selects an output, so one call can switch several outputs at once.
        /// </summary>
        public int Set4DigitalOutputsOn(byte mask) {
            return DllImport.i_PCI3001_Set4DigitalOutputsOn(handle, mask);
        }

        public int Set4DigitalOutputsOff(byte mask) {
            return DllImport.i_PCI3001_Set4DigitalOutputsOff(handle, mask);
        }

        public int Get1DigitalOutputStatus(byte channel, ref byte outputStatus) {
            return DllImport.i_PCI3001_Get1DigitalOutputStatus(handle, channel, ref outputStatus);
        }

        public int Get4DigitalOutputsStatus(ref byte outputsStatus) {
            return DllImport.i_PCI3001_Get4DigitalOutputsStatus(handle, ref outputsStatus);
        }
        
        /// <summary>
        /// interruptFlag is passed through unchanged; timer interrupts reach TimerEventReceived
        /// only after SetBoardIntRoutine.
        /// </summary>
        public int InitAndStartTimer(UInt32 delayValue, byte interruptFlag) {
            return DllImport.i_PCI3001_InitAndStartTimer(handle, delayValue, interruptFlag);
        }

        public int StopTimer() {
            return DllImport.i_PCI3001_StopTimer(handle);
        }

        public int ReadTimerValue(ref UInt32 readValue) {
            return DllImport.i_PCI3001_ReadTimerValue(handle, ref readValue);
        }

        public int WriteTimerValue(UInt32 writeValue) {
            return DllImport.i_PCI3001_WriteTimerValue(handle, writeValue);
        }
    }

    /// <summary>
    /// Filled on interrupts with mask bit 0x10; one instance per board is reused for every timer
    /// event.
    /// </summary>
    public class TimerEventArgs {
        public byte FifoOverflow;
        public UInt32 InterruptMask;
    }
}
