/*
 * Holds a single shared list of OperationData items, and every method that reads or changes the
 * list does so under one private lock. AddItem appends items and skips ones already present,
 * ClearData empties the list in one step, and GetData hands back a copied list so callers can
 * enumerate it without holding the lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using com.ibm.team.foundation.core.data;
using com.ibm.team.repository.common;

namespace com.ibm.team.process.ui.teamadvisor.data
{
    class AdviseDataModel
    {
        /// <summary>
        /// Guards MessageData; GetData, AddItem and ClearData each lock on it before touching the
        /// list.
        /// </summary>
        private readonly object dataLock;
        private List<OperationData> MessageData { get; set; }
        private static readonly object instanceLock = new object();
        private static AdviseDataModel instance;

        private AdviseDataModel()
        {
            dataLock = new object();
            this.MessageData = new List<OperationData>();
        }

        public static AdviseDataModel DefaultInstance
        {
            get
            {
                if (instance == null)
                {
                    lock (instanceLock)
                    {
                        instance = new AdviseDataModel();
                    }
                }
                return instance;
            }
        }

        public IEnumerable<OperationData> GetData()
        {
            // Returns a snapshot taken under the lock, so later changes do not affect the caller's enumeration.
            lock (dataLock)
            {
                return this.MessageData.ToList();
            }
        }

        public void AddItem(OperationData item)
        {
            lock (dataLock)
            {
                // Duplicates are found with List.Contains, so two items count as the same when
                // OperationData's Equals says so; adding an equal item again leaves the list
                // unchanged.
                if (!this.MessageData.Contains(item))
                {
                    this.MessageData.Add(item);
                }
            }
        }

        public void ClearData()
        {
            lock(dataLock)
            {
                this.MessageData.Clear();
            }
        }
    }
}
