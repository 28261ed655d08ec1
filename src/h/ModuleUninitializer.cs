/*
 * Keeps one process-wide stack of EventHandler callbacks and runs them when the app domain unloads
 * or the process exits. The static constructor creates the lock and then the single instance, and
 * that instance's constructor subscribes to both events. AddHandler pushes callbacks under the
 * lock, and the unload handler walks the stack under the same lock.
 */
namespace h
{
    using System;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Runtime.ConstrainedExecution;
    using System.Security;
    using System.Threading;

    internal class ModuleUninitializer : Stack
    {
        private static object @lock;
        internal static ModuleUninitializer _ModuleUninitializer;

        [SecuritySafeCritical]
        internal void AddHandler(EventHandler handler)
        {
            bool lockTaken = false;
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(@lock, ref lockTaken);
                // PrepareDelegate readies the handler in advance so it can run inside the
                // constrained region at unload.
                RuntimeHelpers.PrepareDelegate(handler);
                this.Push(handler);
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(@lock);
                }
            }
        }

        [SecuritySafeCritical]
        private ModuleUninitializer()
        {
            EventHandler handler = new EventHandler(this.SingletonDomainUnload);
            AppDomain.CurrentDomain.DomainUnload += handler;
            AppDomain.CurrentDomain.ProcessExit += handler;
        }

        /// <summary>
        /// Stack enumeration is last-in-first-out, so handlers run in reverse order of
        /// registration. Nothing is popped, so each raise of either subscribed event runs the whole
        /// stack again.
        /// </summary>
        [PrePrepareMethod, SecurityCritical]
        private void SingletonDomainUnload(object source, EventArgs arguments)
        {
            bool lockTaken = false;
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(@lock, ref lockTaken);
                IEnumerator enumerator = GetEnumerator();
                using (enumerator as IDisposable)
                {
                    while (enumerator.MoveNext())
                    {
                        ((EventHandler)enumerator.Current).Invoke(source, arguments);
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(@lock);
                }
            }
        }

        /// <summary>
        /// The lock and the singleton are both set here, before any static member is used, so
        /// AddHandler always finds a lock to enter.
        /// </summary>
        [SecurityCritical]
        static ModuleUninitializer() { @lock = new object(); ModuleUninitializer._ModuleUninitializer = new ModuleUninitializer(); }
    }
}
