/*
 * Records read marks keyed by repository id and item id. Modification time is passed as Int64
 * ticks, so isMarkedRead and getStoredTime compare against and return tick values.
 */
using System;

namespace com.ibm.team.repository.common.readstate
{
    public interface IReadStateManager
    {
        void markRead(String repositoryId, String itemId, Int64 modifiedTime_Ticks);
    
        void markUnread(String repositoryId, String itemId);
    
        bool isMarkedRead(String repositoryId, String itemId, Int64 modifiedTime_Ticks);
    
        Int64 getStoredTime(String repositoryId, String itemId);
    
        void dispose();
    }
}
