/*
 * Long-polls a daemon over HTTP and hands each notification to the handlers registered for its
 * key. Start makes one immediate poll to learn where to begin. Run then loops on Poll, moves
 * lastSeen past each entry and calls Dispatch, which builds the payload through the type
 * NotificationType finds and invokes that key's handler. Caller threads and the poll thread share
 * listeners under a lock, and the volatile active flag is the only thing that ends the loop.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading;
using com.ibm.team.foundation.json;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.filesystem.service.fsdaemon
{
    /// <summary>
    /// The channel on which one daemon sends notifications to this client: sync view, ignore, lock
    /// and accept-queue refreshes, sandbox corruption and the progress of running requests. A
    /// background thread asks the daemon (with its key) for the notifications after the last one
    /// it saw, waiting up to POLL_WAIT ms for new ones, and hands each to the listeners of its key.
    /// The channel is active from Start until Stop, or until the daemon can no longer be reached.
    /// </summary>
    public class FSDClientNotificationChannel : IClientNotificationChannel
    {
        private const int POLL_WAIT = 5000;
        /// <summary>
        /// The HTTP timeout is 10 s longer than the held wait (15000 ms against 5000), so the
        /// client does not cut off a poll the daemon answers only at the end of its wait.
        /// </summary>
        private const int POLL_TIMEOUT = POLL_WAIT + 10000;
        /// <summary>
        /// This counts consecutive failures only, because every successful poll resets the count to
        /// 0.
        /// </summary>
        private const int MAX_FAILURES = 3;

        private readonly FSDaemonConnectionInfo connectionInfo;
        private readonly Dictionary<string, EventHandler<NotificationEventArgs>> listeners =
            new Dictionary<string, EventHandler<NotificationEventArgs>>();
        /// <summary>
        /// A static cache shared by every channel. It stores misses as null too, so an unknown
        /// class name scans the assembly only once.
        /// </summary>
        private static readonly Dictionary<string, Type> notificationTypes = new Dictionary<string, Type>();
        private Thread thread;
        private volatile bool active;
        private long lastSeen;

        public FSDClientNotificationChannel(FSDaemonConnectionInfo connectionInfo)
        {
            this.connectionInfo = connectionInfo;
        }

        public bool IsActive
        {
            get { return active; }
        }

        public void AddListener(string key, EventHandler<NotificationEventArgs> ev)
        {
            lock (listeners)
            {
                EventHandler<NotificationEventArgs> current;
                listeners.TryGetValue(key, out current);
                // A missing key leaves current null, and null plus ev is just ev. Adding the same
                // handler twice makes it run twice for each notification.
                listeners[key] = current + ev;
            }
        }

        public void RemoveListener(string key, EventHandler<NotificationEventArgs> value)
        {
            lock (listeners)
            {
                EventHandler<NotificationEventArgs> current;
                if (listeners.TryGetValue(key, out current))
                {
                    // Delegate subtraction removes the last matching occurrence. When nothing
                    // remains, the key is dropped so Dispatch finds no handler.
                    current -= value;
                    if (current == null)
                    {
                        listeners.Remove(key);
                    }
                    else
                    {
                        listeners[key] = current;
                    }
                }
            }
        }

        /// <summary>
        /// Reads what the daemon has queued so far (so that only later notifications are handed
        /// on) and starts listening. Throws when the daemon can't be reached.
        /// </summary>
        public void Start()
        {
            // On a new channel lastSeen is still 0, and a wait of 0 does not ask the daemon to
            // hold the request. The reply's last value, or 0 when missing, becomes the starting
            // point.
            JSONObject first = Poll(0);
            lastSeen = ToLong(first.Get("last"));
            // This must be set before the thread starts, because Run exits at once while active is
            // false.
            active = true;
            thread = new Thread(Run) { IsBackground = true, Name = "FSD notification channel " + connectionInfo.BaseURI };
            thread.Start();
        }

        /// <summary>
        /// This only clears the flag and does not wait. The thread notices once its current poll
        /// returns, up to about 5 s or the 15 s timeout later, and Dispatch drops any entries still
        /// left in that batch.
        /// </summary>
        public void Stop()
        {
            active = false;
        }

        private void Run()
        {
            int failures = 0;
            while (active)
            {
                try
                {
                    JSONObject answer = Poll(POLL_WAIT);
                    failures = 0;
                    JSONArray received = answer.Get("notifications") as JSONArray;
                    if (received != null)
                    {
                        foreach (object o in received)
                        {
                            JSONObject entry = o as JSONObject;
                            if (entry == null)
                            {
                                continue;
                            }
                            // Max keeps lastSeen from moving back on an out-of-order or missing
                            // seq, which reads as 0. For example, lastSeen 41 with entries 42 and
                            // 43 gives 43, so the next poll asks for entries after 43.
                            lastSeen = Math.Max(lastSeen, ToLong(entry.Get("seq")));
                            // lastSeen is raised before dispatching. If Dispatch throws, the
                            // exception lands in the catch below as a failure, and the next poll
                            // resumes after this entry, fetching the rest of the batch again.
                            Dispatch(entry.Get("key") as string, entry.Get("className") as string, entry.Get("notification") as JSONObject);
                        }
                    }
                }
                catch (Exception e)
                {
                    // A refused connection means the daemon is gone; a slow or broken answer is
                    // tried again a few times first.
                    WebException we = e as WebException;
                    // The || short-circuits, so a ConnectFailure stops the channel without being
                    // counted. Otherwise, two timeouts followed by a success leave failures at 0,
                    // while three failures in a row stop the channel.
                    if ((we != null && we.Status == WebExceptionStatus.ConnectFailure) || ++failures >= MAX_FAILURES)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "FSDClientNotificationChannel: daemon at " + connectionInfo.BaseURI + " no longer answers: " + e.Message);
                        active = false;
                    }
                    else
                    {
                        Thread.Sleep(200);
                    }
                }
            }
        }

        private void Dispatch(string key, string className, JSONObject content)
        {
            if (key == null || !active)
            {
                return;
            }
            EventHandler<NotificationEventArgs> handler;
            lock (listeners)
            {
                // Only the lookup is locked. Delegates are immutable, so the copy taken here is
                // called outside the lock, and listeners added or removed meanwhile take effect
                // from the next notification.
                listeners.TryGetValue(key, out handler);
            }
            if (handler == null)
            {
                return;
            }
            object notification = null;
            // Listeners are still called, with a null notification, when the class name is unknown
            // or the entry has no notification object.
            Type type = NotificationType(className);
            if (type != null && content != null)
            {
                using (MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(content.ToString(false))))
                {
                    notification = new DataContractJsonSerializer(type).ReadObject(ms);
                }
            }
            try
            {
                handler(this, new NotificationEventArgs(key, notification));
            }
            catch (Exception e)
            {
                // The exception is swallowed, so it never counts toward MAX_FAILURES. If one
                // handler in a multicast delegate throws, the handlers after it for the same key
                // are skipped for this notification.
                RTCTrace.Msg(TraceLevel.Warning, "FSDClientNotificationChannel: listener for " + key + " failed: " + e);
            }
        }

        /// <summary>
        /// The data contract of this library whose class name the daemon gave, or null.
        /// </summary>
        private static Type NotificationType(string className)
        {
            if (string.IsNullOrEmpty(className))
            {
                return null;
            }
            lock (notificationTypes)
            {
                Type type;
                if (!notificationTypes.TryGetValue(className, out type))
                {
                    foreach (Type t in typeof(FSDClientNotificationChannel).Assembly.GetTypes())
                    {
                        // This matches on the simple Name only, with the attribute declared on the
                        // type itself. If two contracts share a name in different namespaces, the
                        // first one GetTypes returns wins.
                        if (t.Name == className && t.IsDefined(typeof(DataContractAttribute), false))
                        {
                            type = t;
                            break;
                        }
                    }
                    notificationTypes[className] = type;
                }
                return type;
            }
        }

        private JSONObject Poll(int wait)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(
                connectionInfo.BaseURI + "notifications?after=" + lastSeen + "&wait=" + wait);
            request.Headers.Set("X-Secret-Key", connectionInfo.Key);
            request.Timeout = POLL_TIMEOUT;
            request.ReadWriteTimeout = POLL_TIMEOUT;
            request.KeepAlive = false;
            // A non-success status or a timeout makes GetResponse throw WebException, which Run
            // counts as an ordinary failure; only ConnectFailure stops the channel at once.
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                JSONObject answer = JSONObject.ParseAny(reader) as JSONObject;
                // A reply whose top-level value is not an object becomes an IOException. Run
                // counts it like any other failure, and Start passes it on to its caller.
                if (answer == null)
                {
                    throw new IOException("no notifications object from " + connectionInfo.BaseURI);
                }
                return answer;
            }
        }

        private static long ToLong(object number)
        {
            // This accepts any boxed number or numeric string from the parser. Anything else
            // throws, which in Run counts as a failure.
            return number == null ? 0 : Convert.ToInt64(number);
        }
    }
}
