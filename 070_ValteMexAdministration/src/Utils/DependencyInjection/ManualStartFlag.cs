/*
 * A Castle Windsor startable flag that runs StartAll only after both an explicit Signal call and
 * the kernel's RegistrationCompleted event, in either order. Each event records its half and calls
 * SignalInternal, which starts the components once both are set.
 */
using System;
using Castle.Facilities.Startable;

namespace ValteMex.Administration.Utils.DependencyInjection
{
    public class ManualStartFlag : StartFlag
    {
        private bool signaled = false;
        private bool registrationCompleted = false;

        /// <summary>
        /// Triggers execution of start methods.
        /// </summary>
        public override void Signal()
        {
            signaled = true;
            SignalInternal();
        }

        protected override void Init()
        {
            base.Init();
            // The handler removes itself on its first call, so registration completion is recorded
            // once.
            events.Kernel.RegistrationCompleted += OnRegistrationCompleted;
        }

        private void SignalInternal()
        {
            // Whichever of Signal and OnRegistrationCompleted comes second triggers StartAll; a
            // later Signal call finds both flags still true and calls StartAll again.
            if (signaled && registrationCompleted)
            {
                StartAll();
            }
        }

        private void OnRegistrationCompleted(object sender, EventArgs e)
        {
            registrationCompleted = true;
            // cannot get kernel inside unbind method (free throws an exception)
            events.Kernel.RegistrationCompleted -= OnRegistrationCompleted;

            SignalInternal();
        }
    }
}
