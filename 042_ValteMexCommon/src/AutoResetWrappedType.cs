/*
 * Wraps an IAutoReset so that disposing the wrapper calls its Reset before the base disposal runs.
 */
namespace ValteMex.Common
{
    public class AutoResetWrappedType : DisposableBase
    {
        public IAutoReset ResetableType { get; set; }

        public AutoResetWrappedType(IAutoReset typeToReset)
        {
            ResetableType = typeToReset;
        }

        protected override void Dispose(bool disposing)
        {
            ResetableType.Reset();
            base.Dispose(disposing);
        }
    }
}
