namespace com.ibm.team.foundation.service.cachemanager
{
    using System.Collections.Generic;

    /// <summary>
    /// A generic interface for caches to allow the individual 
    /// managemant agents to store objects they need
    /// </summary>
    /// <typeparam name="T">the type of object you are wanting to store in 
    /// the cache for lookups</typeparam>
    public interface ICache<T>
    {
        /// <summary>
        /// Add an object to the cache or optionally overwrite an existing one
        /// </summary>
        /// <param name="key">the key to store or retrieve the object by</param>
        /// <param name="storeObject"> the object to store</param>
        /// <param name="overwrite"> true if the object should overwrite one that 
        /// already exists</param>
        void StoreObject(T key, object storeObject, bool overwrite);

        /// <summary>
        /// Remove an object from the cache if it exists
        /// </summary>
        /// <param name="key">the key to search by</param>
        /// <returns>the object that was found or null if not found</returns>
        object RemoveObject(T key);

        /// <summary>
        /// Retrieve an object from the cache if it exists
        /// </summary>
        /// <param name="key">the key to search by</param>
        /// <returns>the object that was found or null if not found</returns>
        object GetObject(T key);

        /// <summary>
        /// Get all the objects in the cache
        /// </summary>
        /// <returns>a collection containing objects</returns>
        ICollection<object> GetAllObjects();
                
        /// <summary>
        /// Mark an object as stale for cleanup
        /// </summary>
        /// <param name="key">identifier of the object to mark</param>
        void MarkStale(T key);

        /// <summary>
        /// Mark all objects in the cache as stale for cleanup
        /// </summary>
        void MarkCacheStale();

        /// <summary>
        /// Clear the entire cache
        /// </summary>
        void ClearCache();

        /// <summary>
        /// Remove objects that are marked as stale
        /// </summary>
        void CleanupCache();
    }
}
