/*
 * Runs MainForm as the main window on an STA thread.
 */
using System;

namespace ReadMoreAnalogInputs
{
    static class Program
    {
        [System.STAThread]
        static void Main()
        {
            System.Windows.Forms.Application.Run(new MainForm());
        }
    }
}
