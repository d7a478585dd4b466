using System;

namespace BraleVex
{
    /// <summary>
    /// One row of the console's key table: the key's name and the text it types, without and with Shift.
    /// </summary>
    public class AllowedInput
    {
        public string input;
        public string output;
        public string shiftOutput;

        public AllowedInput(string input, string output, string shiftOutput)
        {
            this.input = input;
            this.output = output;
            this.shiftOutput = shiftOutput;
        }
    }
}
