/*
 * Measures milliseconds with the Windows high-resolution performance counter, counting from
 * construction or Restart, and offers a busy wait that keeps the UI message loop running.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ZALTETRA_Protocols
{
    internal class Timer
    {
        [DllImport("kernel32.dll")]
        static extern bool QueryPerformanceCounter(out Int64 x);

        [DllImport("kernel32.dll")]
        static extern bool QueryPerformanceFrequency(out Int64 x);

        double BeginTime;

        public Timer()
        {
            BeginTime = GetFqTime();
        }

        public void Restart()
        {
            BeginTime = GetFqTime();
        }

        public bool IsElapsed(double Interval_Value)
        {
            return Interval_Value <= GetFqTime() - this.BeginTime;
        }

        public double Elapsed()
        {
            return GetFqTime() - this.BeginTime;
        }

        /// <summary>
        /// Spins until TimeValue_ms has passed, calling Application.DoEvents on each turn, so UI
        /// events run during the wait, including events that reenter this code.
        /// </summary>
        public static void Wait(double TimeValue_ms)
        {
            double t = GetFqTime();
            do
            {
                Application.DoEvents();
            }
            while (TimeValue_ms > GetFqTime() - t);
        }

        static double GetFqTime()
        {
            Int64 counter;
            Int64 frequency;
            QueryPerformanceCounter(out counter);
            QueryPerformanceFrequency(out frequency);
            // Counter ticks are scaled to milliseconds, so 25,000,000 ticks at 10,000,000 per
            // second give 2500.0.
            return counter * 1000.0 / frequency;
        }
    };
}
