namespace SyvaTro.Api.Measures.Units
{
    using System;

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]

    public class ShortUnits
    {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal ShortUnits()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]

        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((object.Equals(null, resourceMan)))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(
                        "SyvaTro.Api.Measures.Units.ShortUnits", typeof(ShortUnits).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture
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

        public static string Celsius
        {
            get
            {
                return ResourceManager.GetString("Celsius", resourceCulture);
            }
        }

        public static string Centimeters
        {
            get
            {
                return ResourceManager.GetString("Centimeters", resourceCulture);
            }
        }

        public static string Degrees
        {
            get
            {
                return ResourceManager.GetString("Degrees", resourceCulture);
            }
        }

        public static string Factor
        {
            get
            {
                return ResourceManager.GetString("Factor", resourceCulture);
            }
        }

        public static string Fahrenheit
        {
            get
            {
                return ResourceManager.GetString("Fahrenheit", resourceCulture);
            }
        }

        public static string Feet
        {
            get
            {
                return ResourceManager.GetString("Feet", resourceCulture);
            }
        }

        public static string FeetPerSecondSquared
        {
            get
            {
                return ResourceManager.GetString("FeetPerSecondSquared", resourceCulture);
            }
        }

        public static string Hours
        {
            get
            {
                return ResourceManager.GetString("Hours", resourceCulture);
            }
        }

        public static string Inches
        {
            get
            {
                return ResourceManager.GetString("Inches", resourceCulture);
            }
        }

        public static string Kelvin
        {
            get
            {
                return ResourceManager.GetString("Kelvin", resourceCulture);
            }
        }

        public static string KilometersPerHour
        {
            get
            {
                return ResourceManager.GetString("KilometersPerHour", resourceCulture);
            }
        }

        public static string Meters
        {
            get
            {
                return ResourceManager.GetString("Meters", resourceCulture);
            }
        }

        public static string MetersPerSecond
        {
            get
            {
                return ResourceManager.GetString("MetersPerSecond", resourceCulture);
            }
        }

        public static string MetersPerSecondSquared
        {
            get
            {
                return ResourceManager.GetString("MetersPerSecondSquared", resourceCulture);
            }
        }

        public static string MilesPerHour
        {
            get
            {
                return ResourceManager.GetString("MilesPerHour", resourceCulture);
            }
        }

        public static string Millimeters
        {
            get
            {
                return ResourceManager.GetString("Millimeters", resourceCulture);
            }
        }

        public static string Yards
        {
            get
            {
                return ResourceManager.GetString("Yards", resourceCulture);
            }
        }

        public static string Seconds
        {
            get
            {
                return ResourceManager.GetString("Seconds", resourceCulture);
            }
        }

        public static string RevolutionsPerSecond
        {
            get
            {
                return ResourceManager.GetString("RevolutionsPerSecond", resourceCulture);
            }
        }

        public static string RevolutionsPerMinute
        {
            get
            {
                return ResourceManager.GetString("RevolutionsPerMinute", resourceCulture);
            }
        }

        public static string Radians
        {
            get
            {
                return ResourceManager.GetString("Radians", resourceCulture);
            }
        }

        public static string Percent
        {
            get
            {
                return ResourceManager.GetString("Percent", resourceCulture);
            }
        }

        public static string Minutes
        {
            get
            {
                return ResourceManager.GetString("Minutes", resourceCulture);
            }
        }

        public static string Kilometers
        {
            get
            {
                return ResourceManager.GetString("Kilometers", resourceCulture);
            }
        }

        public static string Miles
        {
            get
            {
                return ResourceManager.GetString("Miles", resourceCulture);
            }
        }

        public static string L
        {
            get
            {
                return ResourceManager.GetString("L", resourceCulture);
            }
        }

        public static string R
        {
            get
            {
                return ResourceManager.GetString("R", resourceCulture);
            }
        }
    }
}
