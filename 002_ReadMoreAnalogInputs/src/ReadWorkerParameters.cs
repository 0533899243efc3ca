/*
 * Bundles what the acquisition worker needs into one object passed through RunWorkerAsync: the
 * opened board, the checked channel indexes in ascending order, the converting time in µs, and the
 * input mode code (1 single-ended, 2 differential).
 */
using System;
using System.Collections.Generic;
using PCI3001_NET;

namespace ReadMoreAnalogInputs
{
    public class ReadWorkerParameters : System.Object
    {
        public PCI3001 board;
        public List<System.Int32> index;
        public System.UInt16 convertingTime;
        public System.Int32 inputMode;

        public ReadWorkerParameters(PCI3001 board, List<System.Int32> index, System.UInt16 convertingTime, System.Int32 inputMode)
            : base()
        {
            this.board = board;
            this.index = index;
            this.convertingTime = convertingTime;
            this.inputMode = inputMode;
        }
    }
}
