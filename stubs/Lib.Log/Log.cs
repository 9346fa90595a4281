// Stand-in for the Lib.Log logging library, which no registry serves: a small replacement that
// hands on to NLog and writes daily log files under NLogSavePath.
using System;
using System.IO;
using NLog;
using NLog.Config;
using NLog.Targets;

namespace Lib.Log
{
    public static class Log
    {
        private static readonly Logger Logger = LogManager.GetLogger("Log");

        /// <summary>
        /// Folder the log files go to; ReConfig applies a new value.
        /// </summary>
        public static string NLogSavePath { get; set; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");

        public static void Init()
        {
            ReConfig();
        }

        public static void ReConfig()
        {
            var config = new LoggingConfiguration();
            var file = new FileTarget("file")
            {
                FileName = Path.Combine(NLogSavePath, "${shortdate}.log"),
                Layout = "${longdate} ${level:uppercase=true} ${logger} ${message} ${exception:format=tostring}"
            };
            config.AddRuleForAllLevels(file);
            LogManager.Configuration = config;
        }

        public static void Info(string message)
        {
            Logger.Info(message);
        }

        public static void Error(string message, Exception exception = null)
        {
            Logger.Error(exception, message);
        }
    }

    /// <summary>
    /// A named logger over the same configuration as Log.
    /// </summary>
    public class LogWrapper
    {
        private readonly Logger _logger;

        public LogWrapper(string name)
        {
            _logger = LogManager.GetLogger(name);
        }

        public void Info(string message)
        {
            _logger.Info(message);
        }

        public void Error(string message, Exception exception = null)
        {
            _logger.Error(exception, message);
        }
    }
}
