namespace ValteMex.Orion.Core.Common.MacroParsing
{
    /// <summary>
    /// Macros Attachment to check attachment resolving looping.
    /// </summary>
    internal class MacroAttachment
    {
        /// <summary>
        ///  Macros macro name value
        /// </summary>
        public string MacroName { get; set; }

        /// <summary>
        /// Macros macro context value
        /// </summary>
        public string MacroContext { get; set; }

        /// <summary>
        ///  Parrent Macros Attachmet to check looping disabling
        /// </summary>
        public MacroAttachment Parrent { get; set; }
        
        /// <summary>
        /// Method to find dissabled property attachment looping.
        /// </summary>
        /// <param name="macroAttachment">Instance of MacroAttachment </param>      
        public bool CanMacroBeRecursive(MacroAttachment macroAttachment)
        {
            // A match on both name and context means this attachment already appears in the chain,
            // so resolving it again would loop.
            if (MacroContext == macroAttachment.MacroContext && MacroName == macroAttachment.MacroName)            
            {
                return true;
            }

            // The check climbs every parent, so the cost grows with nesting depth; a chain whose
            // parents form a cycle would never end.
            if (Parrent != null && Parrent.CanMacroBeRecursive(macroAttachment))
            {
                return true;
            }

            return false;
        }
    }
}
