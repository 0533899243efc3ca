using System;
using System.Collections.Generic;

namespace ReadMoreAnalogInputs
{
    /// <summary>
    /// Carries one polling read from the worker thread to the GUI: values[i] is the level of the
    /// channel at list position index[i].
    /// </summary>
    public class ReadWorkerValues : System.Object
    {
        public System.UInt16[] values;
        public List<System.Int32> index;

        public ReadWorkerValues(System.UInt16[] values, List<System.Int32> index)
            : base()
        {
            this.values = values;
            this.index = index;
        }
    }
}
