// Stand-in for the outside RSG.Base, RSG.Base.Logging and RSG.Base.OS assemblies: event
// arguments, the application log and the command line, written from their callers in src/.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;

namespace RSG.Base
{
    /// <summary>
    /// Event arguments that carry a single payload.
    /// </summary>
    public class SimpleEventArgs<T> : EventArgs
    {
        public SimpleEventArgs(T payload)
        {
            Payload = payload;
        }

        public T Payload { get; }
    }
}

namespace RSG.Base.Logging
{
    /// <summary>
    /// A log that tools write their errors and warnings to.
    /// </summary>
    public interface ILog
    {
        void ToolExceptionCtx(string ctx, Exception ex, string msg);

        void ToolExceptionAsWarningCtx(string ctx, Exception ex, string msg);

        void MessageCtx(string ctx, string msg);
    }

    /// <summary>
    /// Hands out the application log.
    /// </summary>
    public interface ILoggingService
    {
        ILog ApplicationLog { get; }
    }

    /// <summary>
    /// Appends timestamped lines to a file and to <see cref="Trace"/>.
    /// </summary>
    internal class FileLog : ILog
    {
        private readonly object _syncRoot = new object();
        private readonly string _path;

        public FileLog(string path)
        {
            _path = path ?? throw new ArgumentNullException(nameof(path));
        }

        public void ToolExceptionCtx(string ctx, Exception ex, string msg)
        {
            Write("Error", ctx, msg + (ex == null ? "" : ": " + ex));
        }

        public void ToolExceptionAsWarningCtx(string ctx, Exception ex, string msg)
        {
            Write("Warning", ctx, msg + (ex == null ? "" : ": " + ex.Message));
        }

        public void MessageCtx(string ctx, string msg)
        {
            Write("Info", ctx, msg);
        }

        private void Write(string level, string ctx, string msg)
        {
            string line = String.Format(
                CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}: {3}", DateTime.Now, level, ctx, msg);
            Trace.WriteLine(line);
            lock (_syncRoot)
            {
                File.AppendAllText(_path, line + Environment.NewLine);
            }
        }
    }

    /// <summary>
    /// The logging service of the application; its log is RemoteConsoleViewer.log in the
    /// persistent folder.
    /// </summary>
    internal class LoggingService : ILoggingService
    {
        private static readonly Lazy<ILog> Log =
            new Lazy<ILog>(() => new FileLog(Path.Combine(StandInPaths.PersistentFolder, "RemoteConsoleViewer.log")));

        public ILog ApplicationLog => Log.Value;
    }
}

namespace RSG.Base.OS
{
    /// <summary>
    /// A command-line option that is given by name.
    /// </summary>
    public class LongOption
    {
        public enum ArgType
        {
            None,
            Required,
            Optional,
        }

        public LongOption(string name, ArgType argumentType, string description)
        {
            Name = name ?? throw new ArgumentNullException(nameof(name));
            ArgumentType = argumentType;
            Description = description;
        }

        public string Name { get; }

        public ArgType ArgumentType { get; }

        public string Description { get; }
    }

    /// <summary>
    /// Parses <c>-Name value</c> and <c>--Name value</c> for the registered options.
    /// </summary>
    public class CommandLineParser
    {
        private readonly Dictionary<string, object> _values =
            new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public CommandLineParser(IEnumerable<LongOption> options, string[] args)
        {
            Dictionary<string, LongOption> known = new Dictionary<string, LongOption>(StringComparer.OrdinalIgnoreCase);
            foreach (LongOption option in options)
            {
                known[option.Name] = option;
            }

            for (int i = 0; i < args.Length; i++)
            {
                string name = args[i].TrimStart('-');
                if (name.Length == args[i].Length || !known.TryGetValue(name, out LongOption option))
                {
                    continue;
                }

                bool hasValue = i + 1 < args.Length && !args[i + 1].StartsWith("-", StringComparison.Ordinal);
                if (option.ArgumentType == LongOption.ArgType.None || !hasValue)
                {
                    if (option.ArgumentType != LongOption.ArgType.Required)
                    {
                        _values[option.Name] = true;
                    }

                    continue;
                }

                _values[option.Name] = args[++i];
            }
        }

        public bool HasOption(string name)
        {
            return _values.ContainsKey(name);
        }

        public object this[string name] => _values.TryGetValue(name, out object value) ? value : null;
    }
}
