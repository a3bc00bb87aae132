using System;
using System.Windows.Threading;

namespace Teldetix
{
    /// <summary>
    /// Combines rapid calls: each call replaces the pending proc and restarts the delay, and the last
    /// proc runs once on the UI thread when the delay passes with no new call.
    /// </summary>
    public class ProcCallCombiner
    {
        private DispatcherTimer _timer;
        private Action _proc;

        /// <summary>
        /// The timer is made on the first call, so building a combiner touches no WPF type.
        /// </summary>
        public void ProcExecInMainThreadSafe(Action proc, TimeSpan delay)
        {
            _proc = proc;
            if (_timer == null)
            {
                _timer = new DispatcherTimer();
                _timer.Tick += Timer_Tick;
            }
            _timer.Stop();
            _timer.Interval = delay;
            _timer.Start();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            _timer.Stop();
            AddIn.ExecIfPossibleSafeNoMessages(_proc);
        }
    }
}
