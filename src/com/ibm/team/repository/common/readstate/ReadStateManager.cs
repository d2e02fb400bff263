/*
 * Process-wide record of which items a user has read, keyed by repository id and item id and
 * persisted through ReadStatePreferenceManager in read_timestamps.xml. The read and write calls
 * catch store failures and log them as warnings. If the store cannot be created, marking does
 * nothing, lookups return -1 and isMarkedRead returns false.
 */
using com.ibm.team.RTC.NET.diagnostic;
using System;
using System.Diagnostics;

namespace com.ibm.team.repository.common.readstate
{
    public class ReadStateManager : IReadStateManager
    {
        private const String ITEM_READ_STATE_FILE = "read_timestamps.xml";

        private static readonly Object lockInstance = new object();
        private static IReadStateManager instance;

        private readonly ReadStatePreferenceManager itemReadStates;

        public static IReadStateManager DefaultInstance
        {
            get
            {
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new ReadStateManager();
                    }
                }
                return instance;
            }
        }

        private ReadStateManager()
        {
            try
            {
                // A failure here leaves itemReadStates null, which each method checks before use.
                this.itemReadStates = new ReadStatePreferenceManager(ITEM_READ_STATE_FILE);
            }
            catch (Exception)
            {
            }
        }

        public void markRead(string repositoryId, string itemId, Int64 modifiedTime_Ticks)
        {
            if (null != itemReadStates)
            {
                try
                {
                    // Ticks are stored as decimal text, and GetStoredTime parses them back as
                    // Int64.
                    itemReadStates.StoreReadState(repositoryId, itemId, modifiedTime_Ticks.ToString());
                }
                catch (System.Exception ex)
                {
                    RTCTrace.Msg(TraceLevel.Warning, ex.Message);
                }
            }
        }

        public void markUnread(string repositoryId, string itemId)
        {
            if (null != itemReadStates)
            {
                try
                {
                    itemReadStates.RemoveStoredTime(repositoryId, itemId);
                }
                catch (System.Exception ex)
                {
                    RTCTrace.Msg(TraceLevel.Warning, ex.Message);
                }
            }
        }

        public bool isMarkedRead(string repositoryId, string itemId, Int64 modifiedTime_Ticks)
        {
            Int64 storedModifiedTime_Ticks = getStoredTime(repositoryId, itemId);
            // Read means a positive timestamp was stored and the item has not changed since.
            // Stored 500 with modified 400 or 500 is read, modified 600 is unread, and a missing
            // entry (-1) or a stored 0 is unread.
            return storedModifiedTime_Ticks > 0 && modifiedTime_Ticks <= storedModifiedTime_Ticks;
        }

        public Int64 getStoredTime(string repositoryId, string itemId)
        {
            if (null != itemReadStates)
            {
                try
                {
                    if (itemReadStates.IsItemStored(repositoryId, itemId))
                    {
                        return itemReadStates.GetStoredTime(repositoryId, itemId);
                    }
                }
                catch (System.Exception ex)
                {
                    RTCTrace.Msg(TraceLevel.Warning, ex.Message);
                }
            }
            // -1 stands for a missing store, a missing entry and a failed lookup or parse alike.
            return -1;
        }

        /// <summary>
        /// The cached singleton is not cleared here, so DefaultInstance keeps returning this
        /// manager afterwards.
        /// </summary>
        public void dispose()
        {
            if (null != itemReadStates)
            {
                itemReadStates.Dispose();
            }
        }
    }
}
