using System.Collections.Concurrent;
using System.IO;
using System.Text;
using System.Threading;

namespace LB_SmartVisionCommon;

/// <summary>
/// Writes log lines to &lt;program folder&gt;\Log\yyyy-MM-dd.log. Callers only queue the line; one
/// background thread appends it, so logging never waits for the disk.
/// </summary>
public static class AsyncLogHelper
{
    private static readonly BlockingCollection<string> queue = new BlockingCollection<string>();
    private static readonly Thread writer;

    private static readonly string LogDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");

    static AsyncLogHelper()
    {
        writer = new Thread(WriteLoop) { IsBackground = true, Name = "AsyncLogHelper" };
        writer.Start();
        // Lines still queued when the program ends are written before it exits.
        AppDomain.CurrentDomain.ProcessExit += (s, e) =>
        {
            queue.CompleteAdding();
            writer.Join(2000);
        };
    }

    public static void Info(string msg) => Enqueue("INFO", msg);

    public static void Error(string msg) => Enqueue("ERROR", msg);

    private static void Enqueue(string level, string msg)
    {
        try
        {
            queue.Add($"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{level}] {msg}");
        }
        catch (InvalidOperationException)
        {
            // The program is exiting and the writer has stopped taking lines.
        }
    }

    private static void WriteLoop()
    {
        foreach (string line in queue.GetConsumingEnumerable())
        {
            try
            {
                Directory.CreateDirectory(LogDirectory);
                File.AppendAllText(Path.Combine(LogDirectory, DateTime.Now.ToString("yyyy-MM-dd") + ".log"), line + Environment.NewLine, Encoding.UTF8);
            }
            catch
            {
                // A log line that cannot be written is dropped; logging must not stop the program.
            }
        }
    }
}
