using System;

namespace com.ibm.team.foundation.core.preferences
{
    /// <summary>
    /// 
    /// The interface for saving and reloading the state of a 
    /// specific extension user preferences store instance
    /// </summary>
	public abstract class AbstractPersistenceManager : IDisposable
	{
		/// <summary>
		/// 
		/// Save all operation stacks for the current context
		/// save to the user preferences store
		/// </summary>
		public abstract void Save();

        /// <summary>
        /// Disposing always saves, so a failing Save also fails Dispose, including at the end of a
        /// using block.
        /// </summary>
        public virtual void Dispose()
        {
            Save();
        }
    }

}
