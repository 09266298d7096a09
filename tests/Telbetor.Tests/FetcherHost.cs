using System;
using System.Collections.Generic;
using System.Threading;

namespace Telbetor.Tests
{
    /// <summary>
    /// Plays the host's part in the tests: creates a Fetcher, subscribes to its events, starts a job and
    /// waits for the job's completion or error event.
    /// </summary>
    internal class FetcherHost
    {
        /// <summary>
        /// Set by the first ending event of a job; Run resets it, so one host can run several jobs
        /// one after another.
        /// </summary>
        private readonly ManualResetEventSlim m_Ended = new ManualResetEventSlim(false);

        public readonly Fetcher Fetcher = new Fetcher();
        public readonly List<int> Progress = new List<int>();
        public readonly List<string> SearchedPorts = new List<string>();
        public string Ending;
        public ErrorID? Error;
        public int[] Ids;
        public string[] SerialNumbers;
        public int[] LastWrittenCells;

        public FetcherHost()
        {
            // Fetch and store progress share one list. The lock is there because the worker raises
            // these events while the test thread may read the list.
            Fetcher.FetchProgress += p => { lock (Progress) Progress.Add(p); };
            Fetcher.StoreProgress += p => { lock (Progress) Progress.Add(p); };
            Fetcher.SearchingPort += port => { lock (SearchedPorts) SearchedPorts.Add(port); };
            Fetcher.FetchCompleted += () => End("FetchCompleted", null);
            Fetcher.StoreCompleted += () => End("StoreCompleted", null);
            Fetcher.TestCompleted += () => End("TestCompleted", null);
            Fetcher.WriteRTCTimeCompleted += () => End("WriteRTCTimeCompleted", null);
            Fetcher.ReadRTCTimeCompleted += t => End("ReadRTCTimeCompleted", null);
            Fetcher.GetLastWrittenCellsCompleted += cells => { LastWrittenCells = cells; End("GetLastWrittenCellsCompleted", null); };
            Fetcher.AutodetectionCompleted += (ids, ports, serials) => { Ids = ids; SerialNumbers = serials; End("AutodetectionCompleted", null); };
            Fetcher.FetchError += e => End("FetchError", e);
            Fetcher.StoreError += e => End("StoreError", e);
            Fetcher.TestError += e => End("TestError", e);
            Fetcher.AutodetectionError += e => End("AutodetectionError", e);
            Fetcher.GetLastWrittenCellsError += e => End("GetLastWrittenCellsError", e);
            Fetcher.ReadRTCTimeError += e => End("ReadRTCTimeError", e);
            Fetcher.WriteRTCTimeError += e => End("WriteRTCTimeError", e);
        }

        /// <summary>
        /// The lock makes the IsSet check and the writes of Ending and Error one step. Without it,
        /// two ending events could both pass the check.
        /// </summary>
        private void End(string ending, ErrorID? error)
        {
            // the job's ending is the first ending event; a job still running after it may end later
            lock (m_Ended)
            {
                if (!m_Ended.IsSet)
                {
                    Ending = ending;
                    Error = error;
                    m_Ended.Set();
                }
            }
        }

        /// <summary>
        /// Delivers the worker's events on the worker's thread as it raises them, as a host's event sink takes
        /// them, so that a handler acts before the job goes on.
        /// </summary>
        private class InlineContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state)
            {
                // Runs the handler at once on the raising thread. Nothing is queued, so the worker
                // goes on only after the handler returns.
                d(state);
            }
        }

        /// <summary>
        /// Starts the job and waits for its ending event.
        /// </summary>
        public FetcherHost Run(Action<Fetcher> job)
        {
            // Ending and Error keep the previous job's values until this job's first ending event
            // replaces them.
            m_Ended.Reset();
            SynchronizationContext previous = SynchronizationContext.Current;
            // The inline context is current only while the job starts. A worker that takes the
            // current context at launch gets the inline one, and the test thread gets its own
            // context back even if the job throws.
            SynchronizationContext.SetSynchronizationContext(new InlineContext());
            try
            {
                job(Fetcher);
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
            // A job that never raises an ending event fails the test after a minute instead of
            // hanging it.
            if (!m_Ended.Wait(TimeSpan.FromSeconds(60)))
            {
                throw new TimeoutException("the job raised no completion or error event");
            }
            return this;
        }
    }
}
