// Stand-in for Serilog.Sinks.Xamarin's Android sink (.WriteTo.AndroidLog()): the device's log, kept in
// logcat.txt of the data folder.
using System.IO;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;

namespace Serilog;

public static class LoggerConfigurationXamarinExtensions
{
    public static LoggerConfiguration AndroidLog(this LoggerSinkConfiguration sinkConfiguration) =>
        sinkConfiguration.Sink(new LogcatSink());

    sealed class LogcatSink : ILogEventSink
    {
        public void Emit(LogEvent logEvent)
        {
            lock (this)
                File.AppendAllText(Path.Combine(Stubs.StubData.Folder, "logcat.txt"),
                    $"{logEvent.Timestamp:HH:mm:ss.fff} {logEvent.Level} {logEvent.RenderMessage()}{logEvent.Exception}\n");
        }
    }
}
