using System;
using System.ComponentModel;
using System.Threading;

namespace CMS.AsyncUtils
{
    /// <summary>
    /// Base of a piece of work run on a background thread. Every notification,
    /// including Completed, Cancelled and Failed, is posted to the thread of the
    /// target (a form) with BeginInvoke, so the worker never waits on that
    /// thread, and CancelAndWait and WaitUntilDone may be called from it.
    /// </summary>
    public abstract class AsyncOperation
    {
        private ISynchronizeInvoke m_Target;
        private readonly object m_Lock = new object();
        private bool m_bRunning;
        private bool m_bDone;
        private bool m_bCancelRequested;
        private bool m_bCancelAcknowledged;

        public event EventHandler Completed;
        public event EventHandler Cancelled;
        public event ThreadExceptionEventHandler Failed;

        public AsyncOperation(ISynchronizeInvoke Target)
        {
            m_Target = Target;
        }

        public void Start()
        {
            lock (m_Lock)
            {
                if (m_bRunning)
                {
                    throw new InvalidOperationException("The operation is already running.");
                }
                m_bRunning = true;
                m_bDone = false;
                m_bCancelRequested = false;
                m_bCancelAcknowledged = false;
            }
            Thread Worker = new Thread(new ThreadStart(Run));
            Worker.IsBackground = true;
            Worker.Start();
        }

        private void Run()
        {
            Exception Error = null;
            try
            {
                DoWork();
            }
            catch (Exception E)
            {
                Error = E;
            }

            bool bCancelled;
            lock (m_Lock)
            {
                bCancelled = m_bCancelAcknowledged;
                m_bRunning = false;
                m_bDone = true;
                Monitor.PulseAll(m_Lock);
            }

            if (Error != null)
                FireAsync(Failed, this, new ThreadExceptionEventArgs(Error));
            else if (bCancelled)
                FireAsync(Cancelled, this, EventArgs.Empty);
            else
                FireAsync(Completed, this, EventArgs.Empty);
        }

        /// <summary>
        /// The work itself; it should return soon after CancelRequested turns
        /// true, calling AcknowledgeCancel.
        /// </summary>
        protected abstract void DoWork();

        public bool CancelRequested
        {
            get
            {
                lock (m_Lock)
                {
                    return m_bCancelRequested;
                }
            }
        }

        protected void AcknowledgeCancel()
        {
            lock (m_Lock)
            {
                m_bCancelAcknowledged = true;
            }
        }

        public void CancelAndWait()
        {
            lock (m_Lock)
            {
                m_bCancelRequested = true;
            }
            WaitUntilDone();
        }

        /// <summary>
        /// Blocks until DoWork has returned (at once when it never started).
        /// </summary>
        public void WaitUntilDone()
        {
            lock (m_Lock)
            {
                while (m_bRunning && !m_bDone)
                {
                    Monitor.Wait(m_Lock);
                }
            }
        }

        /// <summary>
        /// Posts the call of Dlg with Args to the target's thread without waiting
        /// for it; a null delegate (no subscriber) does nothing.
        /// </summary>
        protected void FireAsync(Delegate Dlg, params object[] Args)
        {
            if (Dlg != null)
            {
                m_Target.BeginInvoke(Dlg, Args);
            }
        }
    }
}
