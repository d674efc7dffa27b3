/*
 * Helpers for a diagram label's visibility that accept null: setting does nothing on a null label,
 * and a null label counts as hidden.
 */
using Nevron.Diagram;

namespace ValteMex.NTM.Client.Extensions
{
    public static class NLabelExtensions
    {
        public static void SetLabelVisibility(this NLabel label, bool visible)
        {
            if(label != null)
                label.Visible = visible;
        }

        public static bool IsLabelVisible(this NLabel label)
        {
            return label != null && label.Visible;
        }
    }
}
