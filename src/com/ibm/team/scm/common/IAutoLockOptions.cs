/*
 * Auto-lock settings: whether locking is enabled, whether to prompt before locking, and an action
 * string for each operation; Save persists them.
 */
namespace com.ibm.team.scm.common
{
	public interface IAutoLockOptions
	{
		bool PromptNotifyBeforeLock
		{
			get;
		}

		bool EnableAutoLock
		{
			get;
			set;
		}

		string DeliverLockedAction
		{
			get;
			set;
		}

		string SuspendLockedAction
		{
			get;
			set;
		}

		string DiscardLockedAction
		{
			get;
			set;
		}

		string UndoLockedAction
		{
			get;
			set;
		}

		string ResumeLockedAction
		{
			get;
			set;
		}

		void Save();
	}
}
