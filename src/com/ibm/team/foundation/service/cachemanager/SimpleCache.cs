namespace com.ibm.team.foundation.service.cachemanager
{
    using com.ibm.team.foundation.core.exception;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A dictionary intended to be a basic cache that individual 
    /// management agents can use to store objects.  This is 
    /// generic so it can be used with any object as the key.
    /// </summary>
    /// <typeparam name="T">the type of object to hold in 
    /// the dictionary</typeparam>
    public class SimpleCache<T> : ICache<T>
    {
        /// <summary>
        /// Every read and write of this dictionary goes through cacheLock, because Dictionary
        /// itself is not safe for concurrent use.
        /// </summary>
        private Dictionary<T, object> cache;
        private object cacheLock = new Object();

        /// <summary>
        /// Default constructor
        /// </summary>
        public SimpleCache()
        {
            this.cache = new Dictionary<T, object>();
        }

        /// <summary>
        /// Add an object to the cache or optionally overwrite an existing one
        /// </summary>
        /// <param name="key">the key to store or retrieve the object by</param>
        /// <param name="storeObject"> the object to store</param>
        /// <param name="overwrite"> true if the object should overwrite 
        /// one that already exists</param>
        public void StoreObject(T key, object storeObject, bool overwrite)
        {
            try
            {
                if (overwrite)
                {
                    lock (cacheLock)
                    {
                        // Remove and Add run under one lock, so no other thread sees the key
                        // missing in between. Remove on an absent key does nothing, so Add never
                        // hits a duplicate key here.
                        this.cache.Remove(key);
                        this.cache.Add(key, storeObject);
                    }

                }
                else
                {
                    // The check and the Add share one lock, so two callers cannot both pass the
                    // check and collide. If the key already exists, the old value is kept and the
                    // caller is not told.
                    lock (cacheLock)
                    if (!this.cache.TryGetValue(key, out _))
                    {
                        this.cache.Add(key, storeObject);
                    }
                }
            }
            catch (ArgumentNullException err)
            {
                // Dictionary throws ArgumentNullException for a null key; callers receive it as a
                // TeamFoundationException carrying the full exception text.
                throw new TeamFoundationException(err.ToString());
            }
        }

        /// <summary>
        /// Retrieve an object from the Cache and remove it. An exception 
        /// can also be thrown if null was attempted to be added to the 
        /// collection originally (keys and values cannot be null).
        /// </summary>
        /// <param name="key">the key to search by</param>
        /// <returns>the object found in the cache or null if not found</returns>
        public object RemoveObject(T key)
        {
            bool wasObject;
            object removed;

            try
            {

                lock (cacheLock)
                {
                    // Lookup and removal happen under the same lock, so when several threads
                    // remove one key only one of them gets the object back.
                    wasObject = this.cache.TryGetValue(key, out removed);
                    if (wasObject)
                    {
                        this.cache.Remove(key);
                    }
                }
                // A null return means either the key was absent or null was stored under it;
                // callers cannot tell these apart.
                if (wasObject)
                {
                    return removed;
                }
            }
            catch (ArgumentNullException err)
            {
                throw new TeamFoundationException(err.ToString());
            }

            return null;
        }

        /// <summary>
        /// Retrieve an object from the Cache. An exception can also be 
        /// thrown if null was attempted to be added to the collection 
        /// originally (keys and values cannot be null).
        /// </summary>
        /// <param name="key">the key to search by</param>
        /// <returns>the object found in the cache or null if not found</returns>
        public object GetObject(T key)
        {
            bool wasObject;
            object result;

            try
            {

                lock (cacheLock)
                {
                    // Only the lookup needs the lock; the reference captured in result stays valid
                    // after the lock is released.
                    wasObject = this.cache.TryGetValue(key, out result);
                }

                if (wasObject)
                {
                    return result;
                }
            }
            catch (ArgumentNullException err)
            {
                throw new TeamFoundationException(err.ToString());
            }

            return null;
        }

        /// <summary>
        /// Get all the objects in the cache
        /// </summary>
        /// <returns>a collection containing objects</returns>
        public ICollection<object> GetAllObjects()
        {
            lock (cacheLock)
            {
                return new List<object>(this.cache.Values);
            }
        }

        /// <summary>
        /// Mark an object as stale for cleanup.  This method should 
        /// work with MarkCacheStale and CleanupCache
        /// </summary>
        /// <param name="key">identifier of the object to mark</param>
        public void MarkObjectsStale(T key)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Mark all objects in the cache as stale for cleanup.  This 
        /// method should work with MarkStale and CleanupCache
        /// </summary>
        public void MarkCacheStale()
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Clear the entire cache
        /// </summary>
        public void ClearCache()
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Remove all objects in the cache that are marked as stale
        /// </summary>
        public void CleanupCache()
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Mark an object as stale for cleanup.  This method should 
        /// work with MarkCacheStale and CleanupCache
        /// </summary>
        /// <param name="key">identifier of the object to mark</param>
        public void MarkStale(T key)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }
    }
}
