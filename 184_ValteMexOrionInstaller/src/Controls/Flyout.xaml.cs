/*
 * Keeps a popup window open while the pointer is over it and closes it shortly after the pointer
 * leaves. The first activation starts a 200 ms polling timer, and each tick closes the window once
 * the clock passes a deadline. Mouse entry pushes that deadline to the maximum date, leaving
 * resets it to now plus TimeToLive, and a link click sets it to now.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Navigation;
using System.Windows.Threading;

namespace ValteMex.Orion.Installer.Controls
{
    public partial class Flyout
    {
        private DateTime _timeToDie;
        private DispatcherTimer _dispatcherTimer;

        public Flyout()
        {
            InitializeComponent();
            // The default is 750 ms; callers can replace TimeToLive before activation, because the
            // first deadline is computed from it at that point.
            TimeToLive = new TimeSpan(0, 0, 0, 0, 750);
        }

        public TimeSpan TimeToLive { get; set; }

        private void Window_Activated(object sender, EventArgs e)
        {
            if (_dispatcherTimer == null)
            {
                _dispatcherTimer = new DispatcherTimer();
                _dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
                _dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, 200);
                _dispatcherTimer.Start();
                UpdateTimeToLive();
            }
        }

        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            if (DateTime.Now > _timeToDie)
            {
                _dispatcherTimer.Stop();
                Close();
            }
        }

        public void Window_MouseEnter()
        {
            // With MaxValue as the deadline, the tick comparison stays false, so the window stays
            // open for as long as it is hovered.
            _timeToDie = DateTime.MaxValue;
        }

        public void Window_MouseLeave()
        {
            UpdateTimeToLive();
        }

        private void Window_MouseEnter(object sender, MouseEventArgs e)
        {
            Window_MouseEnter();
        }

        public void Window_MouseLeave(object sender, MouseEventArgs e)
        {
            Window_MouseLeave();
        }

        public void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            UrlLauncher.LaunchUrl(e.Uri.AbsoluteUri);
            e.Handled = true;
            _timeToDie = DateTime.Now;  // closes the flyout window immediately upon link click
        }

        private void UpdateTimeToLive()
        {
            _timeToDie = DateTime.Now + TimeToLive;
        }
    }
}
