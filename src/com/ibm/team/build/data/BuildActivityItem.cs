/*
 * Holds the display strings for one build activity row. The constructor converts the raw start and
 * duration values to seconds through BuildUtil and formats them. Label prefixes spaces according
 * to IndentVal.
 */
using com.ibm.team.build.resources;
using com.ibm.team.build.util;
using com.ibm.team.foundation.ui.labels;
using System;

namespace com.ibm.team.build.data
{
    public class BuildActivityItem
    {
        public BuildActivityItem(string label, long startTime, long duration, bool isActivityComplete, bool isBuildComplete)
        {
            this.Label = label;
            long startTimeInSeconds = BuildUtil.convertSecondsFromTimeVal(startTime);
            long durationTimeInSeconds = BuildUtil.convertSecondsFromTimeVal(duration);
            // The start is formatted as a TimeSpan offset, so 75 seconds gives "00:01:15".
            this.StartTime = TimeSpan.FromSeconds(startTimeInSeconds).ToString(); // show the difference from build start time.
            if (isBuildComplete)
            {
                // Once the build is complete, an activity that never finished shows the "never
                // completed" text instead of a duration. While the build is still running, the
                // current duration is always shown.
                this.Duration = isActivityComplete ? DateLabelProvider.GetTimeString(TimeSpan.FromSeconds(durationTimeInSeconds)) : BuildUIResources.ActivityNeverCompleted;
            }
            else
            {
                this.Duration = DateLabelProvider.GetTimeString(TimeSpan.FromSeconds(durationTimeInSeconds));
            }
        }

        private string _label;
        public string Label
        {
            get
            {
                // The indent is rebuilt on every read and _label stays unindented. An IndentVal of
                // 3 gives three leading spaces, and zero or a negative value gives none.
                string indent = string.Empty;
                if (IndentVal > 0)
                {
                    for (int i = 0; i < IndentVal; i++)
                    {
                        indent = indent + " ";
                    }
                }
                return indent + _label;
            }
            set
            {
                _label = value;
            }
        }

        public int IndentVal { get; set; }

        public string StartTime { get; set; }

        public string Duration { get; set; }
    }
}
