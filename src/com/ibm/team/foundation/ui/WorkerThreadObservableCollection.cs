/*
 * An ObservableCollection that delivers each change notification on the subscriber's own
 * dispatcher thread when the subscriber is a WPF DispatcherObject. Items can therefore be changed
 * from another thread while UI handlers still run on the thread that owns them. Every mutation
 * override, and RemoveAllItems, catches any exception, traces it at Error level and returns
 * normally, so callers are not told when an insert, move, remove, set or clear fails.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Threading;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.foundation.ui
{
    public class WorkerThreadObservableCollection<T> : ObservableCollection<T>
    {
        /// <summary>
        /// Overrides the base event so that OnCollectionChanged below can walk these handlers
        /// itself.
        /// </summary>
        public override event NotifyCollectionChangedEventHandler CollectionChanged;

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            try
            {

                // The using block releases the reentrancy block even if a handler throws.
                using (BlockReentrancy())
                {
                    NotifyCollectionChangedEventHandler eh = CollectionChanged;
                    if (eh == null)
                    {
                        return;
                    }

                    // GetInvocationList takes a snapshot, so handlers added or removed during this
                    // round do not affect it.
                    Delegate[] dels = eh.GetInvocationList();
                    foreach (NotifyCollectionChangedEventHandler del in dels)
                    {
                        // Only handlers whose target object is a DispatcherObject without access
                        // from this thread are marshalled. Static handlers (null Target) and plain
                        // objects run on the calling thread.
                        DispatcherObject dispOb = del.Target as DispatcherObject;
                        if (dispOb != null && !dispOb.CheckAccess())
                        {
                            // Invoke is synchronous: the modifying thread waits until the handler
                            // has run on the owning thread at DataBind priority, and handlers run
                            // one at a time, in order.
                            dispOb.Dispatcher.Invoke(
                                DispatcherPriority.DataBind,
                                del,
                                this,
                                e);
                        }
                        else
                        {
                            del(this, e);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A throwing handler stops the remaining handlers for this change. The exception
                // is traced and not rethrown.
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "Error modifying observable collection " + ex);
            }
        }

        protected override void ClearItems()
        {
            try
            {
                base.ClearItems();
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "Error clearing observable collection " + ex);
            }
        }

        protected override void InsertItem(int index, T item)
        {
            try
            {
                // An out-of-range index makes the base throw before the list changes. The
                // exception is caught here, so the item is not added and the caller is not told.
                base.InsertItem(index, item);
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "Error inserting into observable collection at index " + index + " " + ex);
            }
        }

        protected override void MoveItem(int oldIndex, int newIndex)
        {
            try
            {
                base.MoveItem(oldIndex, newIndex);
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "Error moving items in observable collection from index " + oldIndex + " to index " + newIndex + " " + ex);
            }
        }

        protected override void RemoveItem(int index)
        {
            try
            {
                base.RemoveItem(index);
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "Error remving from observable collection at index " + index + " " + ex);
            }
        }

        protected override void SetItem(int index, T item)
        {
            try
            {
                base.SetItem(index, item);
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "Error setting observable collection at index " + index + " " + ex);
            }
        }

        public void RemoveAllItems()
        {
            try
            {
                // ClearItems already catches its own exceptions, so this catch is a second layer.
                ClearItems();
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "Error clearing observable collection " + ex);
            }
        }
    }
}
