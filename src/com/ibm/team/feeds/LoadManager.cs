/*
 * Keeps feed channels refreshed. LoadChannel downloads and parses a channel's feed, hands the
 * items to the FeedManager given to the constructor, and then schedules the next load through a
 * per-channel OperationRunner whose delay comes from the channel's update interval. Each channel
 * has one cached FeedCreator and one runner, held in two dictionaries guarded by separate locks,
 * so parser lookup and scheduling do not block each other. A scheduled run calls LoadChannel
 * again, and schedule and unschedule cancel the runner's pending work first. CancelChannel and
 * dispose tear this state down.
 */
using com.ibm.team.feeds.model;
using com.ibm.team.feeds.resources;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.ServiceModel.Syndication;
using System.Threading;
using com.ibm.team.feeds.impl;
using com.ibm.team.feeds.utils;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.feeds.events;
using com.ibm.team.repository.client.internalimpl;

namespace com.ibm.team.feeds
{
    /// <summary>
    /// This class is responsible for keeping the existing Atom Feeds updated. After a channel is loaded it is
    /// rescheduled according to its update interval.
    /// </summary>
    public class LoadManager
    {
        /// <summary>
        /// Receives the news items parsed from each channel.
        /// </summary>
        private FeedManager fNewsManager;
        /// <summary>
        /// Cached parser per channel, created on the first download and reused on later ones;
        /// guarded by feedParserLock.
        /// </summary>
        private Dictionary<Channel, FeedCreator> fChannelToFeedParser;
        /// <summary>
        /// One runner per channel for delayed reloads, guarded by operationRunnerLock. A key may
        /// map to null, and schedule replaces that null with a new runner.
        /// </summary>
        private Dictionary<Channel, OperationRunner<Channel, Object>> fOperationRunners;
        private Object feedParserLock = new Object();
        private Object operationRunnerLock = new Object();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="newsManager"/>
        public LoadManager(FeedManager newsManager)
        {
            fNewsManager = newsManager;
            fChannelToFeedParser = new Dictionary<Channel, FeedCreator>();
            fOperationRunners = new Dictionary<Channel, OperationRunner<Channel, Object>>();
        }

        /// <summary>
        /// Stops all further loading of a channel: it drops the parser, cancels a pending run,
        /// forgets the runner and disposes the channel. The runner is cancelled before it is
        /// removed, because unschedule finds it through the dictionary. The cast throws
        /// InvalidCastException for a Channel that is not a ChannelImpl, and a null channel is
        /// ignored.
        /// </summary>
        public void CancelChannel(Channel channel)
        {
            if (channel == null)
            {
                return;
            }
            lock (feedParserLock)
            {
                fChannelToFeedParser.Remove(channel);
            }
            unschedule(channel);
            lock (operationRunnerLock)
            {
                fOperationRunners.Remove(channel);
            }
            ((ChannelImpl)channel).Dispose();
        }

        /// <summary>
        /// Runs on the caller's thread and is also the body of every scheduled run. It cancels any
        /// pending run, marks the channel as loading and announces that, downloads, and then
        /// schedules the next run.
        /// </summary>
        public void LoadChannel(Channel channel, IProgressMonitor monitor)
        {
            unschedule(channel);

            channel.setIsLoading(true);

            FeedManager.getDefault().fireChannelStatusChangedEvent(new ChannelEventArgs(channel, false));

            try
            {
                // The progress monitor is closed even if download throws.
                monitor.BeginWork("", 1);
                download(channel, monitor);
            }
            finally
            {
                monitor.Done();
            }
            // Positive intervals count minutes and negative ones seconds: 5 gives a delay of
            // 300000 ms and -30 gives 30000 ms. Zero schedules nothing, so the channel stays idle
            // until it is loaded again. Above 35791 minutes the int product overflows.
            if (channel.getUpdateInterval() > 0)
                schedule(channel, channel.getUpdateInterval() * 1000 * 60);
            else if (channel.getUpdateInterval() < 0)
                schedule(channel, channel.getUpdateInterval() * -1 * 1000);
            try
            {
                // Pauses the calling thread for one second after every load, scheduled ones
                // included.
                Thread.Sleep(1000);
            }
            catch
            {
                //ignore
            }
        }

        /// <summary>
        /// Every step sits inside the try, so a failure is traced and stored on the channel as its
        /// last error instead of reaching the caller.
        /// </summary>
        private void download(Channel channel, IProgressMonitor monitor)
        {
            try
            {
                FeedCreator parser = null;
                // Lookup and insertion happen under one lock, so two concurrent loads of the same
                // channel cannot both add a parser; Add would throw on the second.
                lock (feedParserLock)
                {
                    if (fChannelToFeedParser.ContainsKey(channel))
                    {
                        parser = fChannelToFeedParser[channel];
                    }
                    if (parser == null)
                    {
                        parser = new FeedCreator(channel, this);
                        fChannelToFeedParser.Add(channel, parser);
                    }
                }

                // Parsing runs outside the lock, so loads of different channels can run at the
                // same time.
                SyndicationFeed feed = parser.parseFeed(monitor);

                // The feed's own title replaces only an empty title or one of the two placeholder
                // texts; a title that is already set is kept.
                if (string.IsNullOrEmpty(channel.getTitle())
                     || FeedsLibraryResources.LoadManager_NO_TITLE.Equals(channel.getTitle())
                     || FeedsLibraryResources.LoadManager_LOADING.Equals(channel.getTitle()))
                {
                    //We set channel title only when the channel is get loaded for the first time
                    //Otherwise might erase the name that user previously to the channel.
                    channel.setTitle(feed.Title.Text);
                    FeedManager.getDefault().fireChannelEditedEvent(new ChannelEventArgs(channel, true));
                }
                // Every syndication item is wrapped, and the whole list goes to the news manager
                // in one call.
                List<NewsItem> items = new List<NewsItem>();
                foreach (SyndicationItem syndicationItem in feed.Items)
                {
                    NewsItem newsItem = new NewsItemImpl(syndicationItem);
                    items.Add(newsItem);
                }
                fNewsManager.AddNews(channel, items);
                // Records the download time for this channel URL and the current user as a tick
                // count string.
                FeedTimeStampManager.Instance.UpdateTimeStamp(channel.getUrl(), ClientFeedUtils.INSTANCE.GetCurrentUserForRepository(channel.Info.RepositoryId), DateTime.Now.Ticks.ToString());
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "Failed to parse feed" + e);
                // After a failure, an empty or loading title becomes the no-title text. A title
                // that already reads no-title is left alone, so a repeated failure fires no
                // further edited event.
                if (string.IsNullOrEmpty(channel.getTitle())
                     || FeedsLibraryResources.LoadManager_LOADING.Equals(channel.getTitle()))
                {
                    channel.setTitle(FeedsLibraryResources.LoadManager_NO_TITLE);
                    FeedManager.getDefault().fireChannelEditedEvent(new ChannelEventArgs(channel, true));
                }
                // The stored error is the exception's full ToString text: type, message and stack
                // trace.
                String errorString = formatException(e);
                channel.setLastError(errorString);
            }
        }

        private String formatException(Exception e)
        {
            return e.ToString();
        }

        /// <summary>
        /// Gets or creates the channel's runner, cancels what it has pending, and schedules
        /// LoadChannel after the delay; a delay of zero or less only cancels. The completion
        /// callback clears the loading flag and fires a status event without looking at isCancelled
        /// or error.
        /// </summary>
        private void schedule(Channel channel, int timeInMillisec)
        {
            OperationRunner<Channel, Object> runner;
            lock (operationRunnerLock)
            {
                if (fOperationRunners.ContainsKey(channel))
                {
                    runner = fOperationRunners[channel];
                    if (runner == null)
                    {
                        runner = new OperationRunner<Channel, Object>(new HiddenProgressViewer());
                        fOperationRunners[channel] = runner;
                    }
                }
                else
                {
                    runner = new OperationRunner<Channel, Object>(new HiddenProgressViewer());
                    fOperationRunners.Add(channel, runner);
                }
            }
            if (runner != null && runner.CanCancel)
            {
                runner.Cancel();
            }
            if (timeInMillisec > 0)
            {
                runner.Schedule(
                        timeInMillisec,
                        delegate(Channel ch, IProgressMonitor monitor)
                        {
                            LoadChannel(ch, monitor);
                            return null;
                        },
                        channel,
                        delegate(Channel ch, object result, bool isCancelled, Exception error)
                        {
                            ch.setIsLoading(false);
                            FeedManager.getDefault().fireChannelStatusChangedEvent(new ChannelEventArgs(ch, false));
                        });
            }
        }

        /// <summary>
        /// Cancels a pending run but keeps the runner for reuse; a channel with no runner is
        /// ignored.
        /// </summary>
        public void unschedule(Channel channel)
        {
            lock (operationRunnerLock)
            {
                if (fOperationRunners.ContainsKey(channel))
                {
                    OperationRunner<Channel, Object> runner = fOperationRunners[channel];
                    if (runner != null && runner.CanCancel)
                    {
                        runner.Cancel();
                    }
                }
            }
        }

        /// <summary>
        /// Cancels every pending run and empties both dictionaries; the channels themselves are not
        /// disposed here.
        /// </summary>
        public void dispose()
        {
            lock (operationRunnerLock)
            {
                foreach (OperationRunner<Channel, Object> runner in fOperationRunners.Values)
                {
                    if (runner != null && runner.CanCancel)
                    {
                        runner.Cancel();
                    }
                }
                fOperationRunners.Clear();
            }
            lock (feedParserLock)
            {
                fChannelToFeedParser.Clear();
            }
        }
    }
}
