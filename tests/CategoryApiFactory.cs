/*
 * Hosts the app in memory for the tests with a fresh SQLite file and every log entry captured.
 * ConfigureWebHost points the BaseCategory connection string at the file and adds LogCapture as a
 * logging provider, and tests read Logs to find audit lines.
 */
using System.Collections.Concurrent;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using GALREVAN.BaseService.BaseCategories.Apis;

namespace GALREVAN.BaseService.Tests
{
    /// <summary>
    /// The real Program and Startup on a throw-away SQLite file, with the service's log kept in Logs.
    /// </summary>
    public class CategoryApiFactory : WebApplicationFactory<Program>
    {
        public LogCapture Logs { get; } = new LogCapture();

        protected override void ConfigureWebHost(IWebHostBuilder builder)
        {
            // A new Guid per factory keeps separate runs from sharing a database file.
            var database = Path.Combine(Path.GetTempPath(), $"basecategory-{Guid.NewGuid()}.db");
            builder.UseEnvironment("Development");
            builder.ConfigureAppConfiguration(c => c.AddInMemoryCollection(new Dictionary<string, string>
            {
                ["ConnectionStrings:BaseCategory"] = $"Data Source={database}"
            }));
            // Logs receives every entry the app writes, at every level.
            builder.ConfigureLogging(l => l.AddProvider(Logs));
        }
    }

    /// <summary>
    /// One object is both the provider and the logger. The concurrent queue it inherits stores the
    /// messages, so tests can enumerate them while the app keeps logging.
    /// </summary>
    public class LogCapture : ConcurrentQueue<string>, ILoggerProvider, ILogger
    {
        public ILogger CreateLogger(string categoryName) => this;
        public IDisposable BeginScope<TState>(TState state) => null;
        public bool IsEnabled(LogLevel logLevel) => true;

        public void Dispose()
        {
        }

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            // Only the formatted message is kept; the level, event id and exception are dropped.
            Enqueue(formatter(state, exception));
        }
    }
}
