/*
 * Describes commands and turns them into launch arguments or a URI. CommandLineBuilder keeps
 * commands in ten lists, one per lifecycle stage. GetCommands walks those lists in a fixed order
 * and stamps each command's Execution with the name of its list. BuildCommandLineArguments puts
 * the option flags first and then one serialized command per argument, and BuildCommandLine joins
 * them with quoting that depends on the platform. BuildUri instead serializes every command as one
 * array into a URI fragment, can encrypt it, and keeps the resulting IV in SecKey.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace IxtaNia.Api
{
    /// <summary>
    /// The debugger shows each command in its serialized form, and nq drops the surrounding quotes.
    /// </summary>
    [DebuggerDisplay("{DebuggerDisplay,nq}")]
    public class Command
    {
        public string Type { get; set; }
        public string Method { get; set; }
        public string Field { get; set; }
        public string SubField { get; set; }
        public object[] Parameters { get; set; }

        /// <summary>
        /// Any value set here by hand is overwritten by GetCommands with the name of the list that
        /// holds the command.
        /// </summary>
        public string Execution { get; set; }
        public string Context { get; set; }
        private string DebuggerDisplay => Commands.SerializeObject(this);
    }

    public class CommandLineBuilder
    {
        /// <summary>
        /// The lists themselves can't be replaced, only filled. GetCommands reads them in the order
        /// they are declared here.
        /// </summary>
        public List<Command> OnLoad { get; } = new List<Command>();
        public List<Command> OnLoaded { get; } = new List<Command>();
        public List<Command> OnCourseLoad { get; } = new List<Command>();
        public List<Command> OnCourseLoaded { get; } = new List<Command>();
        public List<Command> OnEnableGame { get; } = new List<Command>();
        public List<Command> OnDisableGame { get; } = new List<Command>();
        public List<Command> OnCourseUnload { get; } = new List<Command>();
        public List<Command> OnCourseUnloaded { get; } = new List<Command>();
        public List<Command> OnUnload { get; } = new List<Command>();
        public List<Command> OnUnloaded { get; } = new List<Command>();

        /// <summary>
        /// Lazy iterator: Execution is set on the shared Command object just before that command is
        /// yielded. A command placed in both OnLoad and OnUnload ends up with "OnUnload" once
        /// enumeration has finished. Adding to a list while enumerating makes List&lt;T&gt; throw
        /// InvalidOperationException.
        /// </summary>
        public IEnumerable<Command> GetCommands()
        {
            foreach (Command c in OnLoad)
            {
                c.Execution = "OnLoad";
                yield return c;
            }

            foreach (Command c in OnLoaded)
            {
                c.Execution = "OnLoaded";
                yield return c;
            }

            foreach (Command c in OnCourseLoad)
            {
                c.Execution = "OnCourseLoad";
                yield return c;
            }

            foreach (Command c in OnCourseLoaded)
            {
                c.Execution = "OnCourseLoaded";
                yield return c;
            }

            foreach (Command c in OnEnableGame)
            {
                c.Execution = "OnEnableGame";
                yield return c;
            }

            foreach (Command c in OnDisableGame)
            {
                c.Execution = "OnDisableGame";
                yield return c;
            }

            foreach (Command c in OnCourseUnload)
            {
                c.Execution = "OnCourseUnload";
                yield return c;
            }

            foreach (Command c in OnCourseUnloaded)
            {
                c.Execution = "OnCourseUnloaded";
                yield return c;
            }

            foreach (Command c in OnUnload)
            {
                c.Execution = "OnUnload";
                yield return c;
            }

            foreach (Command c in OnUnloaded)
            {
                c.Execution = "OnUnloaded";
                yield return c;
            }
        }

        /// <summary>
        /// Key is the flag and Value is its argument. A null Value emits the flag alone, and a null
        /// Key emits the value alone.
        /// </summary>
        public KeyValuePair<string, string>[] BuildCommandLineArguments(CommandLineOptions options)
        {
            if (options == null)
                throw new ArgumentNullException(nameof(options));

            var arguments = new List<KeyValuePair<string, string>>();

            if (!string.IsNullOrEmpty(options.LogFile))
                arguments.Add(new KeyValuePair<string, string>("-logFile", options.LogFile));

            // Batch mode replaces the screen flags, so the FullScreen, ScreenWidth and
            // ScreenHeight options are ignored.
            if (options.BatchMode)
            {
                arguments.Add(new KeyValuePair<string, string>("-batchmode", null));
            }
            else
            {
                // With the defaults this yields -screen-fullscreen 1, -screen-width 1920 and
                // -screen-height 1080.
                arguments.AddRange(new[]
                {
                    new KeyValuePair<string, string>("-screen-fullscreen", $"{(options.FullScreen ? 1 : 0)}"),
                    new KeyValuePair<string, string>("-screen-width", $"{options.ScreenWidth}"),
                    new KeyValuePair<string, string>("-screen-height", $"{options.ScreenHeight}")
                });
            }

            // The raw extra text goes in as a Key, and BuildCommandLine quotes only Values, so it
            // is emitted exactly as given.
            if (!string.IsNullOrWhiteSpace(options.Arguments))
            {
                arguments.Add(new KeyValuePair<string, string>(options.Arguments,null));
            }

            // Each command becomes its own keyless argument and follows all the flags.
            arguments.AddRange(GetCommands().Select(c => new KeyValuePair<string, string>(null, Commands.SerializeObject(c))));
            return arguments.ToArray();
        }

        public string BuildCommandLine(CommandLineOptions options)
        {
            return string.Join(" ", 
                BuildCommandLineArguments(options)
                .Select(arg =>
                {
                    // Only the Value is quoted; the Key is always emitted unchanged.
                    string value = arg.Value;
                    // On Linux, a value with a quote is wrapped and its quotes are doubled (a"b
                    // becomes "a""b"), and a value with only spaces is just wrapped. Elsewhere, a
                    // "b" becomes "a \"b\"", and C:\my dir\ becomes "C:\my dir\\" so that the
                    // closing quote is not escaped.
                    if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
                    {
                        if (value != null)
                        {
                            if (value.Contains("\""))
                                value = '"' + value.Replace("\"", "\"\"") + '"';
                            else if (value.Contains(" "))
                                value = '"' + value + '"';
                        }
                    }
                    else
                    {
                        // On other platforms the value is wrapped in quotes, inner quotes are
                        // backslash-escaped and backslashes before a quote are doubled.
                        if (value != null && (value.Contains(" ") || value.Contains("\"")))
                            value = '"' + Regex.Replace(Regex.Replace(value, @"(\\*)""", @"$1$1\"""), @"(\\+)$", "$1$1") + '"';
                    }
                    // Null parts are dropped. A flag-only pair gives "-batchmode", a command gives
                    // just its value, and a full pair gives "-logFile path".
                    return string.Join(" ", 
                        new string[] { arg.Key, value }.Where(x=>x != null));
                })
            );
        }


        /// <summary>
        /// All commands are serialized together as one array, not one per argument. The fragment is
        /// URL-encoded, so spaces become '+'.
        /// </summary>
        public Uri BuildUri(string scheme = "syvatrovirtualgolf", bool useEncryption = false)
        {
            var commandStr = Commands.SerializeObject(GetCommands().ToArray());
            // The encrypted Text replaces the serialized string, and the IV is kept for the caller
            // through SecKey.
            if(useEncryption)
            {
                var result = CryptographyHelper.Encrypt(commandStr);
                commandStr = result.Text;
                _secKey = result.IV;
            }

            var uriBuilder = new UriBuilder
            {
                Scheme = scheme,
                Host = "localhost",
                Fragment = System.Web.HttpUtility.UrlEncode(commandStr)
            };
            return uriBuilder.Uri;
        }
        
        /// <summary>
        /// Null until an encrypted BuildUri call. A later call without encryption leaves the
        /// earlier IV in place.
        /// </summary>
        private string _secKey;
        public string SecKey => _secKey;
    }

    public class CommandLineOptions
    {        
        /// <summary>
        /// The screen defaults take effect only when BatchMode is false.
        /// </summary>
        public bool FullScreen { get; set; } = true;


        public int ScreenWidth { get; set; } = 1920;

        public int ScreenHeight { get; set; } = 1080;
        public bool BatchMode { get; set; }
        public string LogFile { get; set; }
        /// <summary>
        /// Added verbatim, after the flags and before the commands.
        /// </summary>
        public string Arguments { get; set; }
    }
}
