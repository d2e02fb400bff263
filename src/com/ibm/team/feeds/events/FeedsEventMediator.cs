/*
 * Holds one shared set of events for feed channels, news read state, feed refresh and
 * initialization, repository additions and project-area connections, and raises each of them
 * through an internal On method. Subscribers reach the single instance through DefaultInstance and
 * attach to the public events, while code in the same assembly calls the matching On method to
 * publish. Each On method follows one pattern: a Verbose trace, a check for subscribers, a
 * snapshot of the handler list, late-bound invocation of each handler on the calling thread, an
 * Info trace per failure, and a closing Verbose trace only if none failed. Between calls the class
 * keeps no state beyond the subscriber lists and the shared instance.
 */
using com.ibm.team.feeds.model;
using com.ibm.team.process.common.events;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;
using System;
using System.Diagnostics;

namespace com.ibm.team.feeds.events
{
    /// <summary>
    /// Process-wide event hub. Every On method calls each handler separately, so one handler that
    /// throws does not stop the rest.
    /// </summary>
    public class FeedsEventMediator
    {
        /// <summary>
        /// The three channel events all carry ChannelEventArgs; their On methods hand the caller's
        /// args to every handler and read args.Channel only to build the failure trace.
        /// </summary>
        public event EventHandler<ChannelEventArgs> ChannelAdded;
        public event EventHandler<ChannelEventArgs> ChannelRemoved;
        /// <summary>
        /// Unlike most events here, RefreshFeeds handlers each receive their own FeedsEventArgs
        /// instance, built in OnRefreshFeeds from the same channel.
        /// </summary>
        public event EventHandler<FeedsEventArgs> RefreshFeeds;
        public event EventHandler<ChannelEventArgs> ChannelStatusChanged;
        /// <summary>
        /// The three news events share NewsEventArgs, and their failure traces read args.Channel
        /// for the title.
        /// </summary>
        public event EventHandler<NewsEventArgs> NewsStatusChanged;
        public event EventHandler<NewsEventArgs> NewsUnreadCountChanged;
        public event EventHandler<NewsEventArgs> AllNewsReadStateChanged; 
        /// <summary>
        /// Carries plain EventArgs, so OnFeedsInitialized's failure trace holds only the exception
        /// text.
        /// </summary>
        public event EventHandler<EventArgs> FeedsInitialized;
       
        /// <summary>
        /// Same argument shape as RefreshFeeds but with its own subscriber list, so a handler
        /// attached to one is not called by the other.
        /// </summary>
        public event EventHandler<FeedsEventArgs> RefreshFeedsView;

        /// <summary>
        /// These two events take argument types from the repository and process namespaces; their
        /// failure traces contain no channel title, only the exception.
        /// </summary>
        public event EventHandler<RepositoryOperationEventArgs> NewRepositoryAdded;
        public event EventHandler<ProjectAreaOperationEventArgs> ProjectAreaConnected;

        /// <summary>
        /// Stays null until the first DefaultInstance read; lockInstance exists only to guard that
        /// creation.
        /// </summary>
        private static FeedsEventMediator instance = null;
        private static object lockInstance = new object();

        /// <summary>
        /// Private, so DefaultInstance is the only place an instance is created and every publisher
        /// and subscriber works on the same event lists.
        /// </summary>
        private FeedsEventMediator()
        { }

        /// <summary>
        /// Lazily created under a lock, so concurrent first calls share one instance.
        /// </summary>
        public static FeedsEventMediator DefaultInstance
        {
            get
            {
                // Holding the lock around both the null test and the assignment keeps two threads
                // that read DefaultInstance at once from each creating an instance; the lock is
                // taken on every read, not only the first.
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new FeedsEventMediator();
                    }
                }
                // Read after the lock is released; nothing shown ever sets instance back to null,
                // so once created this value no longer changes.
                return FeedsEventMediator.instance;
            }
        }


       /// <summary>
       /// A null channel makes the error trace itself throw once a handler has failed.
       /// </summary>
       internal void OnRefreshFeeds(Channel channel)
        {
            // Traced before the subscriber check, so this line appears whether or not any handler
            // is attached.
            RTCTrace.Msg(TraceLevel.Verbose, "Firing OnRefreshEvent for Feeds");
            // An event with no subscribers is null, and reading its invocation list would throw,
            // so this check sends that case to the "No delegates" trace instead.
            if (RefreshFeeds != null)
            {
                // Copying the invocation list first keeps handlers that subscribe or unsubscribe
                // during dispatch from changing this round.
                Delegate[] d = RefreshFeeds.GetInvocationList();
                // Despite the name, this is set true when a handler fails. It only gates the final
                // success trace.
                bool success = false;

                // Handlers run one after another in subscription order, synchronously on the
                // caller's thread, so OnRefreshFeeds returns only after every handler has run or
                // failed.
                foreach (var a in d)
                {
                    try
                    {
                        // DynamicInvoke wraps a handler's exception in TargetInvocationException,
                        // so the trace shows the wrapper.
                        a.DynamicInvoke(this, new FeedsEventArgs(channel));
                    }
                    catch(Exception exc)
                    {
						// Once set, the flag is never cleared. Example with handlers A, B and C
						// where B throws: A runs, one Info trace records B's exception, C still
						// runs, and the closing Verbose trace is skipped.
						success = true;
						RTCTrace.Msg(TraceLevel.Info, "OnRefreshFeeds: Error invoking event : " + channel.getTitle()  + ":" + exc);
                    }
                }

                // Reached only after the whole list has been tried, so this trace means every
                // handler in the snapshot returned normally.
                if (!success)
                {
                    RTCTrace.Msg(TraceLevel.Verbose, "OnRefreshEvent for Feeds fired successfully");

                }
            }
            else
            {
                // Nothing is raised on this path and no handler is called.
                RTCTrace.Msg(TraceLevel.Verbose, "OnRefreshEvent - No delegates exist");
            }

        }

        //ChannelAdded
        internal void OnChannelAdded( ChannelEventArgs args)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "Firing Channel Added event for Feeds");
            if (ChannelAdded != null)
            {
                Delegate[] d = ChannelAdded.GetInvocationList();
                bool success = false;

                foreach (var a in d)
                {
                    try
                    {
                        // Each handler receives the same args instance the caller passed in,
                        // rather than a copy per handler.
                        a.DynamicInvoke(this, args);
                    }
                    catch (Exception exc)
                    {
						success = true;
						RTCTrace.Msg(TraceLevel.Info, "ChannelAdded: Error invoking event : " +  args.Channel.getTitle() + ": " + exc);
                    }
                }

                if (!success)
                {
                    RTCTrace.Msg(TraceLevel.Verbose, "ChannelAdded for Feeds fired successfully");

                }
            }
            else
            {
                // This trace is at Verbose level, so it is visible only when verbose tracing is
                // on.
                RTCTrace.Msg(TraceLevel.Verbose, "ChannlAdded - No delegates exist");
            }
        }

        //ChannelRemoved
        internal void OnChannelRemoved(ChannelEventArgs args)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "Firing Channel Removed event for Feeds");
            if (ChannelRemoved != null)
            {
                Delegate[] d = ChannelRemoved.GetInvocationList();
                bool success = false;

                foreach (var a in d)
                {
                    try
                    {
                        a.DynamicInvoke(this, args);
                    }
                    catch (Exception exc)
                    {
						success = true;
						RTCTrace.Msg(TraceLevel.Info, "ChannelRemoved: Error invoking event : " +  args.Channel.getTitle() + ":" + exc);
                    }
                }

                // Same gate as in OnRefreshFeeds: one failing handler among many suppresses this
                // line.
                if (!success)
                {
                    RTCTrace.Msg(TraceLevel.Verbose, "ChannelRemoved event for Feeds fired successfully");

                }
            }
            else
            {
                RTCTrace.Msg(TraceLevel.Verbose, "ChannelRemoved - No delegates exist");
            }
        }

        //ChannelStatusChanged	
        internal void OnChannelStatusChanged(ChannelEventArgs args)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "Firing ChannelStatusChanged event for Feeds");
            if (ChannelStatusChanged != null)
            {
                Delegate[] d = ChannelStatusChanged.GetInvocationList();
                bool success = false;

                foreach (var a in d)
                {
                    try
                    {
                        // DynamicInvoke binds the arguments at run time; since handlers can only
                        // be attached through the typed event, sender and args match the handler
                        // signature.
                        a.DynamicInvoke(this, args);
                    }
                    catch (Exception exc)
                    {
						success = true;
						RTCTrace.Msg(TraceLevel.Info, "ChannelStatusChanged: Error invoking event : " + args.Channel.getTitle()  + ":" + exc);
                    }
                }

                if (!success)
                {
                    RTCTrace.Msg(TraceLevel.Verbose, "ChannelStatusChanged event for Feeds fired successfully");

                }
            }
            else
            {
                RTCTrace.Msg(TraceLevel.Verbose, "ChannlStatusChanged - No delegates exist");
            }
        }

		


        //NewsStatusChanged
        internal void OnNewsStatusChanged(NewsEventArgs args)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "Firing NewsStatusChanged event for Feeds");
            if (NewsStatusChanged != null)
            {
                // The snapshot is taken after the null check, so a handler removed between the two
                // still appears in this round.
                Delegate[] d = NewsStatusChanged.GetInvocationList();
                bool success = false;

                foreach (var a in d)
                {
                    try
                    {
                        a.DynamicInvoke(this, args);
                    }
                    catch (Exception exc)
                    {
						success = true;
						RTCTrace.Msg(TraceLevel.Info, "NewsStatusChanged: Error invoking event : " + args.Channel.getTitle() + ":" + exc);
                    }
                }

                if (!success)
                {
                    RTCTrace.Msg(TraceLevel.Verbose, "NewsStatusChanged event for Feeds fired successfully");

                }
            }
            else
            {
                RTCTrace.Msg(TraceLevel.Verbose, "NewsStatusChanged - No delegates exist");
            }

        }

        //NewsUnreadCountChanged
        internal void OnNewsUnreadCountChanged(NewsEventArgs args)
        {

            // Reads args.Channel before checking for handlers, so a null channel throws even when
            // nobody listens.
            RTCTrace.Msg(TraceLevel.Verbose, "Firing NewsUnreadCountChanged event for Feeds: " + args.Channel.getTitle());
            // By this point the opening trace has already read args.Channel, so the catch block's
            // second read of the title sees the same channel.
            if (NewsUnreadCountChanged != null)
            {
                Delegate[] d = NewsUnreadCountChanged.GetInvocationList();
                bool success = false;

                foreach (var a in d)
                {
                    try
                    {
                        a.DynamicInvoke(this, args);
                    }
                    catch (Exception exc)
                    {
						success = true;
						RTCTrace.Msg(TraceLevel.Info, "NewsUnreadCountChanged: Error invoking event : " +  args.Channel.getTitle() + ":" + exc);
                    }
                }

                if (!success)
                {
                    RTCTrace.Msg(TraceLevel.Verbose, "NewsUnreadCountChanged event for Feeds fired successfully");

                }
            }
            else
            {
                RTCTrace.Msg(TraceLevel.Verbose, "NewsUnreadCountChanged - No delegates exist");
            }
        }

        
        //fired when all items have been read for a particular newsstream
        internal void OnAllNewsReadStateChanged(NewsEventArgs args)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "Firing AllNewsReadStateChanged event for Feeds");
            if (AllNewsReadStateChanged != null)
            {
                // Raised separately from NewsUnreadCountChanged, so a subscriber needing both must
                // attach to both.
                Delegate[] d = AllNewsReadStateChanged.GetInvocationList();
                bool success = false;

                foreach (var a in d)
                {
                    try
                    {
                        a.DynamicInvoke(this, args);
                    }
                    catch (Exception exc)
                    {
                        success = true;
                        RTCTrace.Msg(TraceLevel.Info, "AllNewsReadStateChanged: Error invoking event : " + args.Channel.getTitle() + ":" + exc);
                    }
                }

                if (!success)
                {
                    RTCTrace.Msg(TraceLevel.Verbose, "AllNewsReadStateChanged event for Feeds fired successfully");

                }
            }
            else
            {
                RTCTrace.Msg(TraceLevel.Verbose, "AllNewsReadStateChanged - No delegates exist");
            }

        }


        //FeedsInitialized is fired after all the channels have been read
        internal void OnFeedsInitialized(System.EventArgs args)
        {
            // Nothing in this method checks args; it is passed unchanged to each handler.
            RTCTrace.Msg(TraceLevel.Verbose, "Firing FeedsInitialized event for Feeds");
            if (FeedsInitialized != null)
            {
                Delegate[] d = FeedsInitialized.GetInvocationList();
                bool success = false;

                foreach (var a in d)
                {
                    try
                    {
                        a.DynamicInvoke(this, args);
                    }
                    catch (Exception exc)
                    {
						success = true;
						// With no channel in the message, failures of different handlers are told
						// apart only by the exception text.
						RTCTrace.Msg(TraceLevel.Info, "FeedsInitialized: Error invoking event : " + exc);
                    }
                }

                if (!success)
                {
                    RTCTrace.Msg(TraceLevel.Verbose, "FeedsInitialized event for Feeds fired successfully");

                }
            }
            else
            {
                RTCTrace.Msg(TraceLevel.Verbose, "FeedsInitialized - No delegates exist");
            }
        }
		

		// RefreshFeedsView
		internal void OnRefreshFeedsView(Channel channel)
		{
			// Traced before the early return, so it is logged even when there are no subscribers.
			RTCTrace.Msg(TraceLevel.Verbose, "Firing RefreshFeedsView event for Feeds");
			// Returns early without handlers and builds fresh arguments per handler, with the same
			// behaviour as OnRefreshFeeds.
			if (RefreshFeedsView == null)
            {
                RTCTrace.Msg(TraceLevel.Verbose, "RefreshFeedsView - No delegates exist");
				// Returning here replaces the else branch used by the other On methods; the rest
				// of the method runs only when at least one handler is attached.
				return;
            }

		    Delegate[] d = RefreshFeedsView.GetInvocationList();
			bool success = false;
			
			foreach (var a in d)
			{
				try
				{
					// A new FeedsEventArgs is built inside the loop, so each handler gets its own
					// object for the same channel.
					a.DynamicInvoke(this, new FeedsEventArgs(channel));                    
				}
				catch (Exception exc)
				{
					success = true;
					RTCTrace.Msg(TraceLevel.Info, "OnRefreshFeedsView: Error invoking event : " + channel.getTitle()  + ":" + exc);
				}
			}
			
			// No handler failure propagates to the caller; a failure shows up only as the missing
			// success trace and the Info line above.
			if (!success)
			{
				RTCTrace.Msg(TraceLevel.Verbose, "RefreshFeedsView event for Feeds fired successfully");

			}
		}
		
        // OnNewRepositoryAdded
        internal void OnNewRepositoryAdded(RepositoryOperationEventArgs args)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "Firing OnNewRepositoryAdded for Feeds");
            if (NewRepositoryAdded != null)
            {
                Delegate[] d = NewRepositoryAdded.GetInvocationList();
                bool success = false;

                foreach (var a in d)
                {
                    try
                    {
                        a.DynamicInvoke(this, args);
                    }
                    catch (Exception exc)
                    {
                        success = true;
						// Nothing from args appears in this message, so only the exception
						// identifies the failing call.
						RTCTrace.Msg(TraceLevel.Info, "OnNewRepositoryAdded: Error invoking event : :" + exc);
                    }
                }

                if (!success)
                {
					RTCTrace.Msg(TraceLevel.Verbose, "OnNewRepositoryAdded for Feeds fired successfully");

                }
            }
            else
            {
                // The trace text names the refresh event although this is the repository-added
                // path.
                RTCTrace.Msg(TraceLevel.Verbose, "OnRefreshEvent - No delegates exist");
            }
				
        }
				
				
         // OnProjectAreaConnected
         internal void OnProjectAreaConnected(ProjectAreaOperationEventArgs args)
         {
             RTCTrace.Msg(TraceLevel.Verbose, "Firing OnProjectAreaConnected for Feeds");
             if (ProjectAreaConnected != null)
             {
                 Delegate[] d = ProjectAreaConnected.GetInvocationList();
                 bool success = false;

                 foreach (var a in d)
                 {
                     try
                     {
                         // The caller's args object is shared by all handlers in this round, as in
                         // the channel and news events.
                         a.DynamicInvoke(this, args);
                     }
                     catch (Exception exc)
                     {
                         success = true;
						RTCTrace.Msg(TraceLevel.Info, "OnProjectAreaConnected: Error invoking event : :" + exc);
                     }
                 }

                 if (!success)
                 {
					RTCTrace.Msg(TraceLevel.Verbose, "OnProjectAreaConnected for Feeds fired successfully");

                 }
             }
             else
             {
                 // Verbose-only trace; the caller gets no signal that nobody was listening.
                 RTCTrace.Msg(TraceLevel.Verbose, "OnProjectAreaConnected - No delegates exist");
             }
				
        }

    }
}
