using System;

namespace Scheduling
{
    /// <summary>
    /// Raises Elapsed every Interval (in Unit) on the UI thread, from its creation on; Restart
    /// counts the interval again from the call.
    /// </summary>
    internal class IntervalTimer
    {
        internal enum TimeUnit
        {
            Seconds
        }

        private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
        private int interval = 1;

        public IntervalTimer()
        {
            timer.Tick += (sender, e) => Elapsed?.Invoke(this, EventArgs.Empty);
            Apply();
            timer.Start();
        }

        public event EventHandler Elapsed;

        public int Interval
        {
            get { return interval; }
            set { interval = value; Apply(); }
        }

        public TimeUnit Unit { get; set; } = TimeUnit.Seconds;

        public void Restart()
        {
            timer.Stop();
            timer.Start();
        }

        private void Apply()
        {
            timer.Interval = Math.Max(1, interval * 1000);
        }
    }
}

namespace Timing
{
    /// <summary>
    /// Expired once Value units have passed since Start.
    /// </summary>
    internal class Deadline
    {
        internal enum TimeUnit
        {
            Seconds
        }

        private DateTime started = DateTime.MaxValue;

        public int Value { get; set; }

        public TimeUnit Unit { get; set; } = TimeUnit.Seconds;

        public void Start()
        {
            started = DateTime.UtcNow;
        }

        public bool IsExpired => started != DateTime.MaxValue && DateTime.UtcNow - started >= TimeSpan.FromSeconds(Value);
    }
}
