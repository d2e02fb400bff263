using System;
using System.Threading;

namespace com.ibm.team.foundation.core.locking
{
    public class LockTimedOutException : Exception
    {
        public LockTimedOutException(string message) : base(message) { }
    }
    /// <summary>
    /// Holds a Monitor on syncItem for the life of a using block, entering only if the lock is free
    /// within the given time.
    /// </summary>
    public sealed class TimedLock<T> : IDisposable where T : class
    {
        private T syncItem;
        private bool hasLock;
        /// <summary>
        /// Locks the specified Sync Object for mills seconds.        
        /// </summary>
        /// <param name="syncItem">The Sync Item to be locked</param>
        /// <param name="mills">time in mills beyond which the lock will be assumed to be timed out</param>
        public TimedLock(T syncItem, int mills)
        {
            this.syncItem = syncItem;
            // Callers must check HasLock; construction does not throw when the wait times out.
            hasLock = Monitor.TryEnter(this.syncItem, mills);
        }
        /// <summary>
        /// Gets a value indicating whether time lock succeeded.
        /// </summary>
        /// <value><c>true</c> if time lock succeeded; otherwise, <c>false</c>.</value>
        public bool HasLock
        {
            get { return hasLock; }
        }

        #region IDisposable Members
        /// <summary>
        /// Releases all resources used by the <see cref="T:TimedLock"/>.
        /// </summary>
        public void Dispose()
        {
            // Exit only when the lock was taken, since Monitor.Exit without ownership throws.
            if (hasLock)
            {
                Monitor.Exit(syncItem);
            }
            // Cleared so a second Dispose does not exit the monitor again.
            hasLock = false;
        }
        #endregion IDisposable Members
    }

}
