// Stand-in for the Rags library's logging setup over Serilog: events go to a file in the app's
// data folder, tagged with their category.
using System;
using System.IO;
using System.Threading.Tasks;
using Serilog;
using Serilog.Events;

namespace Rags.Logging
{
    public static class LogSetup
    {
        public static LogSetup<TCategory> DefaultLoggingSetup<TCategory>() where TCategory : Enum
        {
            return new LogSetup<TCategory>();
        }
    }

    public class LogSetup<TCategory> where TCategory : Enum
    {
        private static UnhandledExceptionEventHandler _unhandledExceptionHandler;
        private static EventHandler<UnobservedTaskExceptionEventArgs> _unobservedTaskExceptionHandler;

        public static UnhandledExceptionEventHandler UnhandledExceptionHandler
        {
            get => _unhandledExceptionHandler;
            set
            {
                AppDomain.CurrentDomain.UnhandledException -= _unhandledExceptionHandler;
                _unhandledExceptionHandler = value;
                AppDomain.CurrentDomain.UnhandledException += value;
            }
        }

        public static EventHandler<UnobservedTaskExceptionEventArgs> UnobservedTaskExceptionHandler
        {
            get => _unobservedTaskExceptionHandler;
            set
            {
                TaskScheduler.UnobservedTaskException -= _unobservedTaskExceptionHandler;
                _unobservedTaskExceptionHandler = value;
                TaskScheduler.UnobservedTaskException += value;
            }
        }

        /// <summary>
        /// Information and above for every category; the given category logs warnings and above.
        /// </summary>
        public void WithInformationForEverythingExcept(TCategory category)
        {
            var folder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify);
            var quiet = new ScalarValue(category);
            Log.Logger = new LoggerConfiguration()
                .MinimumLevel.Information()
                .Filter.ByExcluding(e => e.Level < LogEventLevel.Warning
                    && e.Properties.TryGetValue(LoggerExtensions.CategoryProperty, out var value) && value.Equals(quiet))
                .WriteTo.File(Path.Combine(folder, "logs", "obleza.log"))
                .CreateLogger();
        }
    }

    public static class LoggerExtensions
    {
        public const string CategoryProperty = "Category";

        public static ILogger ForCategory<TCategory>(this ILogger logger, TCategory category) where TCategory : Enum
        {
            return logger.ForContext(CategoryProperty, category);
        }
    }
}
