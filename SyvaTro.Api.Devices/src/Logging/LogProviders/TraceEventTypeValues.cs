namespace SyvaTro.Api.Devices.Logging.LogProviders
{
    using System;
    using System.Reflection;

    /// <summary>
    /// Provides access to the TraceEventType enum, that is only available from the netstandard18
    /// build of Common.Logging. Uses reflection to parse and prepare the enum based on the
    /// runtime-available assemblies.
    /// </summary>
    internal static class TraceEventTypeValues
    {
        /// <summary>
        /// The (lazy initialized) type of the TraceEventType enum.
        /// </summary>
        internal static readonly Type Type;

        /// <summary>
        /// Gets the 'Verbose' value on the enum.
        /// </summary>
        internal static readonly int Verbose;

        /// <summary>
        /// Gets the 'Information' value on the enum.
        /// </summary>
        internal static readonly int Information;

        /// <summary>
        /// Gets the 'Warning' value on the enum.
        /// </summary>
        internal static readonly int Warning;

        /// <summary>
        /// Gets the 'Error' value on the enum.
        /// </summary>
        internal static readonly int Error;

        /// <summary>
        /// Gets the 'Critical' value on the enum.
        /// </summary>
        internal static readonly int Critical;

        /// <summary>
        /// Initializes static members of the <see cref="TraceEventTypeValues"/> class.
        /// </summary>
        static TraceEventTypeValues()
        {
            // The enum is looked up by name in the assembly that holds Uri rather than referenced
            // directly. Where that assembly lacks it, Type stays null.
            Assembly systemDiagnostics = typeof(Uri).Assembly;

            Type = systemDiagnostics.GetType("System.Diagnostics.TraceEventType");

            // With no enum found, all five level fields keep their default of 0, so callers must
            // test Type for null before trusting them.
            if (Type == null)
            {
                return;
            }

            // Parsing is case-sensitive. A missing member name throws here, and the class then
            // fails with TypeInitializationException on every later use.
            Verbose = (int)Enum.Parse(Type, "Verbose", false);
            Information = (int)Enum.Parse(Type, "Information", false);
            Warning = (int)Enum.Parse(Type, "Warning", false);
            Error = (int)Enum.Parse(Type, "Error", false);
            Critical = (int)Enum.Parse(Type, "Critical", false);
        }
    }
}
