/*
 * Wraps log4net behind ILog. GetLogger hands out one cached wrapper per type name, and each
 * wrapper forwards every ILog call to its log4net logger. configureLogOutput loads an XML
 * configuration and can hand it a log file path through a global property.
 * addColoredConsoleAppender builds a coloured console appender in code and adds it to the root
 * logger. Both setup methods configure log4net globally rather than any single wrapper.
 */
using System;
using System.Collections.Generic;
using System.IO;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using log4net.Repository.Hierarchy;

namespace bravelia.Logging
{
    /// <summary>
    /// Wrapper to log4net for logging output
    /// </summary>
    public sealed class LogManager : ILog
    {
        private readonly log4net.ILog _log;

        /// <summary>
        /// Private, so instances come only from GetLogger.
        /// </summary>
        private LogManager(log4net.ILog log)
        {
            _log = log;
        }

        /// <summary>
        /// A cache shared by all callers and keyed by type name; entries are never removed.
        /// </summary>
        private static readonly IDictionary<string, bravelia.Logging.ILog> _wrapperMap =
            new Dictionary<string, bravelia.Logging.ILog>();

        /// <summary>
        /// Gets an ILog instance from the type of the calling class
        /// </summary>
        /// <param name="type">Type to be used for ILog</param>
        /// <returns>ILog instance</returns>
        public static bravelia.Logging.ILog GetLogger(Type type)
        {
            // ToString gives the full type name, so two types share a wrapper only when their full
            // names match.
            string key = type.ToString();
            bravelia.Logging.ILog ret;

            // On a miss a wrapper is created and stored; later calls for the same type return that
            // same instance.
            if (false == _wrapperMap.TryGetValue(key, out ret))
            {
                ret = _wrapperMap[key] = 
                    new LogManager(log4net.LogManager.GetLogger(type));
            }

            return ret;
        }

        /// <summary>
        /// Sets up config file if provided and stored log messages in given log file name
        /// </summary>
        /// <param name="configFile">Path to config file of log4net</param>
        /// <param name="logFileName">Path to store log entries to</param>
        public static void configureLogOutput(string configFile, string logFileName = null)
        {
            // A missing config file makes the call do nothing, which leaves log4net unconfigured
            // and logFileName unused.
            if (File.Exists(configFile))
            {
                if (!string.IsNullOrEmpty(logFileName))
                {
                    // For a bare name such as "app.log" the directory part is empty and nothing is
                    // created; for "logs/app.log" a missing "logs" folder is created.
                    string path = Path.GetDirectoryName(logFileName);
                    if (!string.IsNullOrEmpty(path) && !Directory.Exists(path))
                        Directory.CreateDirectory(path);

                    // Set before the config is loaded, so a config that refers to the LogFileName
                    // property, as through %property{LogFileName} in a file appender, finds the
                    // value.
                    log4net.GlobalContext.Properties["LogFileName"] = logFileName;
                }

                // ConfigureAndWatch also reloads the configuration whenever the file changes.
                XmlConfigurator.ConfigureAndWatch(new FileInfo(configFile));
            }
        }

        /// <summary>
        /// Adds appender for colored console output
        /// </summary>
        public static void addColoredConsoleAppender()
        {
            // The pattern "%m%n" prints only the message and a newline, with no time or level.
            var appender = new log4net.Appender.ManagedColoredConsoleAppender
            {
                Layout = new log4net.Layout.PatternLayout("%m%n")
            };

            // Each level gets its own text colour; only Fatal also sets a background.
            appender.AddMapping(new ManagedColoredConsoleAppender.LevelColors
            {
                Level = Level.Fatal,
                ForeColor = System.ConsoleColor.White,
                BackColor = System.ConsoleColor.Red
            });

            appender.AddMapping(new ManagedColoredConsoleAppender.LevelColors
            {
                Level = Level.Error,
                ForeColor = System.ConsoleColor.Red,
            });

            appender.AddMapping(new ManagedColoredConsoleAppender.LevelColors
            {
                Level = Level.Warn,
                ForeColor = System.ConsoleColor.Yellow
            });

            appender.AddMapping(new ManagedColoredConsoleAppender.LevelColors
            {
                Level = Level.Info,
                ForeColor = System.ConsoleColor.Green,
            });

            appender.AddMapping(new ManagedColoredConsoleAppender.LevelColors
            {
                Level = Level.Debug,
                ForeColor = System.ConsoleColor.Cyan,
            });
            // log4net expects ActivateOptions after an appender's layout and mappings are set and
            // before the appender is used.
            appender.ActivateOptions();
            Hierarchy hierarchy = (Hierarchy)log4net.LogManager.GetRepository();
            // Attached to the root logger, so every logger writes to it; each call adds another
            // appender, so calling twice prints each message twice.
            hierarchy.Root.AddAppender(appender);
            // Marks the repository as configured, so log4net treats it as set up without a config
            // file.
            hierarchy.Configured = true;
        }

        /// <summary>
        /// Explicit interface implementations; they can be reached only through
        /// bravelia.Logging.ILog.
        /// </summary>
        bool bravelia.Logging.ILog.IsDebugEnabled
        {
            get { return _log.IsDebugEnabled; }
        }

        bool bravelia.Logging.ILog.IsInfoEnabled
        {
            get { return _log.IsInfoEnabled; }
        }

        bool bravelia.Logging.ILog.IsWarnEnabled
        {
            get { return _log.IsWarnEnabled; }
        }

        bool bravelia.Logging.ILog.IsErrorEnabled
        {
            get { return _log.IsErrorEnabled; }
        }

        bool bravelia.Logging.ILog.IsFatalEnabled
        {
            get { return _log.IsFatalEnabled; }
        }

        void bravelia.Logging.ILog.Debug(object message)
        {
            _log.Debug(message);
        }

        void bravelia.Logging.ILog.Debug(object message, Exception exception)
        {
            _log.Debug(message, exception);
        }

        void bravelia.Logging.ILog.DebugFormat(string format, params object[] args)
        {
            // The arguments pass through unchanged, and log4net does the formatting.
            _log.DebugFormat(format, args);
        }

        void bravelia.Logging.ILog.Info(object message)
        {
            _log.Info(message);
        }

        void bravelia.Logging.ILog.Info(object message, Exception exception)
        {
            _log.Info(message, exception);
        }

        void bravelia.Logging.ILog.InfoFormat(string format, params object[] args)
        {
            _log.InfoFormat(format, args);
        }

        void bravelia.Logging.ILog.Warn(object message)
        {
            _log.Warn(message);
        }

        void bravelia.Logging.ILog.Warn(object message, Exception exception)
        {
            _log.Warn(message, exception);
        }

        void bravelia.Logging.ILog.WarnFormat(string format, params object[] args)
        {
            _log.WarnFormat(format, args);
        }

        void bravelia.Logging.ILog.Error(object message)
        {
            _log.Error(message);
        }

        void bravelia.Logging.ILog.Error(object message, Exception exception)
        {
            _log.Error(message, exception);
        }

        void bravelia.Logging.ILog.ErrorFormat(string format, params object[] args)
        {
            _log.ErrorFormat(format, args);
        }

        void bravelia.Logging.ILog.Fatal(object message)
        {
            _log.Fatal(message);
        }

        void bravelia.Logging.ILog.Fatal(object message, Exception exception)
        {
            _log.Fatal(message, exception);
        }

        void bravelia.Logging.ILog.FatalFormat(string format, params object[] args)
        {
            _log.FatalFormat(format, args);
        }
    }
}
