/*
 * Parses one trace line into fields for the log view: date, time, component and message, plus
 * optional request metrics appended after a #### marker. Only RawLog, BytesReceived and Duration
 * raise PropertyChanged from their setters; FireChangeEvents re-raises the metric properties once
 * the entry is in the bound list.
 */
using System;
using System.ComponentModel;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.foundation.debugsupport
{
    internal class RTCLog : INotifyPropertyChanged
    {
        public string rawLog;
        public string component;
        public int priority;
        public string generationTime;
        public string date;
        public int bytesReceived;
        public double duration;
        public int requestNumber;
        public int trips;

        /// <summary>
        /// Example: "D T Comp: text####1:7:0.5:2048" gives Date D, GenerationTime T, Component
        /// Comp, Message " text", RequestNumber 7, Duration 0.5 and BytesReceived 2048, while a
        /// tail of 2:3 sets Trips to 3 instead. Date and time are split off by spaces first, so
        /// colons inside the time never reach the component split, which uses only the first
        /// remaining colon.
        /// </summary>
        public RTCLog(string s)
        {
            RawLog = s;
            try
            {
                string[] dconst = s.Split(new char[] { ' ' }, 3);// date, time, and log
                Date = dconst[0];
                GenerationTime = dconst[1];
                string[] logparts = dconst[2].Split(new char[] { ':' }, 2);
                Component = logparts[0];
                Message = logparts[1]; //rest of part

                string[] metrics = Message.Split(new string[] { "####" }, 2, StringSplitOptions.RemoveEmptyEntries);
                if (metrics.Length == 2)
                {
                    Message = metrics[0];
                    string[] parts = metrics[1].Split(new char[] { ':' }, 4, StringSplitOptions.RemoveEmptyEntries);
                    // Other kind numbers leave the metrics at zero; a missing or non-numeric part
                    // throws and lands in the catch.
                    switch (int.Parse(parts[0]))
                    {
                        case 1:
                            RequestNumber = int.Parse(parts[1]);
                            Duration = Double.Parse(parts[2]);
                            BytesReceived = int.Parse(parts[3]);
                            break;
                        case 2: //Trips
                            Trips = int.Parse(parts[1]);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any parse failure, such as a line with fewer than two spaces or no colon, falls
                // back to showing the whole line as the message; the warning also goes through
                // Trace, so it can reach the registered listeners as a new line.
                Message = s;
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, ex.Message);
            }
        }

        public string RawLog
        {
            get { return rawLog; }
            set 
            {
                rawLog = value;
                OnPropertyChanged(new PropertyChangedEventArgs("RawLog"));
            }
        }

        public string Component { get; set; }
        public int Priority { get; set; }
        public string GenerationTime { get;  set;}

        public string Message { get;  set;}
        public string Date { get; set; }

        public int BytesReceived
        {
            get
            {
                return bytesReceived;
            }
            set
            {
                bytesReceived = value;
                OnPropertyChanged(new PropertyChangedEventArgs("BytesReceived"));
            }
        }


        public double Duration
        {
            get
            {
                return duration;
            }
            set
            {
                duration = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Duration"));
            }
        }

        public int RequestNumber { get; set; }
        public int Trips { get; set; }

        public override string ToString()
        {
            return RawLog;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }

        public void FireChangeEvents()
        {
            OnPropertyChanged(new PropertyChangedEventArgs("Duration"));
            OnPropertyChanged(new PropertyChangedEventArgs("RequestNumber"));
            OnPropertyChanged(new PropertyChangedEventArgs("BytesReceived"));
        }
    }
}
