namespace SyvaTro.Api.Measures.Units
{
    using System;
    using System.Reflection;

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class ShortUnits_zh_TW
    {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal ShortUnits_zh_TW()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((object.Equals(null, resourceMan)))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SyvaTro.Api.Measures.Units.ShortUnits.zh-TW", typeof(ShortUnits_zh_TW).GetTypeInfo().Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string Celsius
        {
            get
            {
                return ResourceManager.GetString("Celsius", resourceCulture);
            }
        }

        internal static string Centimeters
        {
            get
            {
                return ResourceManager.GetString("Centimeters", resourceCulture);
            }
        }

        internal static string Degrees
        {
            get
            {
                return ResourceManager.GetString("Degrees", resourceCulture);
            }
        }

        internal static string Factor
        {
            get
            {
                return ResourceManager.GetString("Factor", resourceCulture);
            }
        }

        internal static string Fahrenheit
        {
            get
            {
                return ResourceManager.GetString("Fahrenheit", resourceCulture);
            }
        }

        internal static string Feet
        {
            get
            {
                return ResourceManager.GetString("Feet", resourceCulture);
            }
        }

        internal static string FeetPerSecondSquared
        {
            get
            {
                return ResourceManager.GetString("FeetPerSecondSquared", resourceCulture);
            }
        }

        internal static string Hours
        {
            get
            {
                return ResourceManager.GetString("Hours", resourceCulture);
            }
        }

        internal static string Inches
        {
            get
            {
                return ResourceManager.GetString("Inches", resourceCulture);
            }
        }

        internal static string Kelvin
        {
            get
            {
                return ResourceManager.GetString("Kelvin", resourceCulture);
            }
        }

        internal static string KilometersPerHour
        {
            get
            {
                return ResourceManager.GetString("KilometersPerHour", resourceCulture);
            }
        }

        internal static string Meters
        {
            get
            {
                return ResourceManager.GetString("Meters", resourceCulture);
            }
        }

        internal static string MetersPerSecond
        {
            get
            {
                return ResourceManager.GetString("MetersPerSecond", resourceCulture);
            }
        }

        internal static string MetersPerSecondSquared
        {
            get
            {
                return ResourceManager.GetString("MetersPerSecondSquared", resourceCulture);
            }
        }

        internal static string MilesPerHour
        {
            get
            {
                return ResourceManager.GetString("MilesPerHour", resourceCulture);
            }
        }

        internal static string Minutes
        {
            get
            {
                return ResourceManager.GetString("Minutes", resourceCulture);
            }
        }

        internal static string Percent
        {
            get
            {
                return ResourceManager.GetString("Percent", resourceCulture);
            }
        }

        internal static string Radians
        {
            get
            {
                return ResourceManager.GetString("Radians", resourceCulture);
            }
        }

        internal static string RevolutionsPerMinute
        {
            get
            {
                return ResourceManager.GetString("RevolutionsPerMinute", resourceCulture);
            }
        }

        internal static string RevolutionsPerSecond
        {
            get
            {
                return ResourceManager.GetString("RevolutionsPerSecond", resourceCulture);
            }
        }

        internal static string Seconds
        {
            get
            {
                return ResourceManager.GetString("Seconds", resourceCulture);
            }
        }

        internal static string Yards
        {
            get
            {
                return ResourceManager.GetString("Yards", resourceCulture);
            }
        }

        internal static string Millimeters
        {
            get
            {
                return ResourceManager.GetString("Millimeters", resourceCulture);
            }
        }

        internal static string Kilometers
        {
            get
            {
                return ResourceManager.GetString("Kilometers", resourceCulture);
            }
        }

        internal static string Miles
        {
            get
            {
                return ResourceManager.GetString("Miles", resourceCulture);
            }
        }

        internal static string L
        {
            get
            {
                return ResourceManager.GetString("L", resourceCulture);
            }
        }

        internal static string R
        {
            get
            {
                return ResourceManager.GetString("R", resourceCulture);
            }
        }
    }
}
