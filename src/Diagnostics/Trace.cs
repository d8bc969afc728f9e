using System.Collections.Generic;
using System.Diagnostics;

namespace Dravenex.Diagnostics
{
    /// <summary>
    /// Timing reports written through System.Diagnostics.Trace.
    /// </summary>
    public static class Trace
    {
        /// <summary>
        /// One watch per name, started the first time that name is reported.
        /// </summary>
        private static readonly Dictionary<string, Stopwatch> _watches = new Dictionary<string, Stopwatch>();

        /// <summary>
        /// Writes the message with the milliseconds elapsed on the named watch, one indent level
        /// deeper than the trace output around it.
        /// </summary>
        public static void StopWatchReportIndent(string name, string message)
        {
            Stopwatch watch;
            if (!_watches.TryGetValue(name, out watch))
            {
                watch = Stopwatch.StartNew();
                _watches[name] = watch;
            }

            System.Diagnostics.Trace.Indent();
            System.Diagnostics.Trace.WriteLine(string.Format("{0}: {1} ms", message, watch.ElapsedMilliseconds), name);
            System.Diagnostics.Trace.Unindent();
        }
    }
}
