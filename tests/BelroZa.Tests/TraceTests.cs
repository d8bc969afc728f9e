/*
 * Captures trace output in a StringWriter listener to check the format and indent of one stopwatch
 * report.
 */
using System.Diagnostics;
using System.IO;

namespace BelroZa.Tests
{
    public class TraceTests
    {
        [Fact]
        public void StopWatchReportWritesTheMessageWithItsTimeOneLevelDeeper()
        {
            StringWriter output = new StringWriter();
            TextWriterTraceListener listener = new TextWriterTraceListener(output);
            System.Diagnostics.Trace.Listeners.Add(listener);
            try
            {
                Dravenex.Diagnostics.Trace.StopWatchReportIndent("TraceTests", "Shown");
            }
            finally
            {
                // Removed in finally, so the listener does not stay registered for other tests if
                // the call throws.
                System.Diagnostics.Trace.Listeners.Remove(listener);
            }

            string line = output.ToString();
            // The listener writes the category, here the watch name, before the message, after one
            // IndentSize of spaces.
            Assert.StartsWith(new string(' ', System.Diagnostics.Trace.IndentSize) + "TraceTests: Shown: ", line);
            Assert.EndsWith(" ms" + System.Environment.NewLine, line);
            // Unindent has restored the level that the report raised.
            Assert.Equal(0, System.Diagnostics.Trace.IndentLevel);
        }
    }
}
