using System;
using System.Collections.Generic;

namespace ValteMex.InformationService.Contract2.Impersonation
{
    /// <summary>
    /// While open, the information service calls made on this thread run as the named user
    /// (InfoServiceProxy sends the name with each call). Disposing it makes the one it replaced
    /// current again.
    /// </summary>
    public class ImpersonationContext : IDisposable
    {
        [ThreadStatic]
        private static Stack<ImpersonationContext> open;

        public ImpersonationContext(string userName)
        {
            UserName = userName;
            (open ?? (open = new Stack<ImpersonationContext>())).Push(this);
        }

        public static ImpersonationContext Current => open != null && open.Count > 0 ? open.Peek() : null;

        public string UserName { get; }

        public void Dispose()
        {
            if (open != null && open.Contains(this))
            {
                while (open.Pop() != this)
                {
                }
            }
        }
    }
}
