/*
 * Declares the parts of a UMID, and a calculator that parses a UMID string into those parts and
 * formats them back into a string.
 */
using System;

namespace ValteMex.Licensing.Gen4.Interfaces
{
    internal interface IUmidElements
    {
        byte Version                { get; set; }
        byte[] RandomBytes          { get; set; }
        byte[] HardwareSerial       { get; set; }
        DateTime RtmDate            { get; set; }
        Version ProductVersion      { get; set; }
        int TemplateId              { get; set; }
    }

    internal interface IUmidCalculator
    {
        /// <summary>
        /// The bool result reports whether the string could be parsed.
        /// </summary>
        bool TryParse(string umid, out IUmidElements elements);
        string AsUmidString(IUmidElements elements);
    }
}
