/*
 * Data contract for one schedule entry, written with interval, hour, minute, days, schedule
 * properties and time zone in that order.
 */
using com.ibm.team.repository;
using System.Runtime.Serialization;
using System;

namespace com.ibm.team.build.rest
{
    [DataContract(Namespace = "com.ibm.team.build.rest")]
    public class BuildScheduleRecordEntryDTO : Virtual
    {

        [DataMember(Name = "interval", Order = 1)]
        public int Interval { get; set; }

        
        [DataMember(Name = "hour", Order = 2)]
        public int Hour { get; set; }

        
        [DataMember(Name = "minute", Order = 3)]
        public int Minute { get; set; }

        
        /// <summary>
        /// Days is a single string, so its day encoding is left to the code that writes and reads
        /// it.
        /// </summary>
        [DataMember(Name = "days", Order = 4)]
        public string Days { get; set; }

        
        [DataMember(Name = "scheduleProperties", Order = 5)]
        public BuildPropertyDTO[] ScheduleProperties { get; set; }

        
        [DataMember(Name = "timeZone", Order = 6)]
        public TimeZoneDTO TimeZone { get; set; }
    }
}
