/*
 * Describes the system version and, for each app platform, a minimum app version held as a
 * System.Version.
 */
using System;

namespace SyvaTro.Api.Range.Abstractions.Models
{
    public class SystemVersion
    {
        public string Version { get; set; }
        public SystemVersionApps Apps { get; set; }
    }

    public class SystemVersionApps
    {
        public SystemVersionApp Ios { get; set; }
        public SystemVersionApp Ipad { get; set; }
        public SystemVersionApp Android { get; set; }
    }

    public class SystemVersionApp
    {
        /// <summary>
        /// Version compares component by component, so 1.10 counts as newer than 1.9, unlike a
        /// string comparison.
        /// </summary>
        public Version MinVersion { get; set; }
    }
}
