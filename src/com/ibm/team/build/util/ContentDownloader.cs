/*
 * Receives downloaded content chunk by chunk through IBytesReporter.ReportBytes. Each chunk adds
 * to a running byte count, updates the monitor's subtask text in megabytes, and advances the
 * monitor by the chunk's percentage of the expected total. The chunk is then written to the
 * caller's stream. A write failure is kept rather than thrown, so ReportBytes returns false and
 * the owner can read StreamException after the download ends.
 */
using System;
using System.Collections.Generic;
using System.Windows;

using com.ibm.team.build.client;
using com.ibm.team.build.data;
using com.ibm.team.build.resources;
using com.ibm.team.foundation.core.operationrunner;

using System.Windows.Forms;
using com.ibm.team.foundation.core.io;
using com.ibm.team.repository.common;
using System.IO;

namespace com.ibm.team.build.util
{
    internal sealed class ContentDownloader : IBytesReporter
    {
        /// <summary>
        /// Decimal keeps the megabyte division fractional; for example 1572864 bytes / 1048576
        /// gives 1.5 MB, not 1.
        /// </summary>
        private readonly decimal _totalBytesToRead;
        private decimal _totalBytesReported;
        private readonly IProgressMonitor _monitor;
        private Exception _exception;

        readonly System.IO.Stream _streamToSave;
        const long ByteToMbConvert = 1024 * 1024;

        public ContentDownloader(long totalBytesToRead, System.IO.Stream streamToSave, IProgressMonitor monitor)
        {
            _totalBytesToRead = totalBytesToRead;
            _monitor = monitor;
            _streamToSave = streamToSave;
        }
        private void SaveToStream(byte[] reportedBytes)
        {
            try
            {
                _streamToSave.Write(reportedBytes, 0, reportedBytes.Length);
            }
            catch (System.Exception e)
            {
                // Stored rather than thrown so ReportBytes can hand it back through its out
                // parameter.
                _exception = e;
            }
        }

        public bool ReportBytes(byte[] reportedBytes, out Exception exp)
        {
            exp = null;
            _totalBytesReported += reportedBytes.Length;
            _monitor.Subtask = String.Format(BuildUIResources.DownloadedBytesProgress, Math.Round((_totalBytesReported / ByteToMbConvert), 2), Math.Round(_totalBytesToRead / ByteToMbConvert, 2));

            // Per-chunk share, not cumulative: a 262144-byte chunk of a 1048576-byte total adds
            // 25; an unknown (zero) total adds nothing.
            Double percentage = _totalBytesToRead != 0 ? (reportedBytes.Length * 100.0) / (double)_totalBytesToRead : 0;
            _monitor.InternalWorked(percentage);
            SaveToStream(reportedBytes);
            // _exception is never cleared, so after one failed write this and every later call
            // returns false.
            if (_exception != null)
            {
                exp = _exception;
                return false;
            }
            return true;
        }

        public IList<byte> Bytes { get { return bytes; } }

        public Exception StreamException { get { return _exception; } }

        List<byte> bytes = new List<byte>();
    }
}
