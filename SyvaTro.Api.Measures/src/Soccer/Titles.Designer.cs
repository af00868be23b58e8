namespace SyvaTro.Api.Measures.Soccer {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Titles {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Titles() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SyvaTro.Api.Measures.Soccer.Titles", typeof(Titles).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ball​ Speed.
        /// </summary>
        internal static string BallSpeed {
            get {
                return ResourceManager.GetString("BallSpeed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Launch Angle.
        /// </summary>
        internal static string LaunchAngle {
            get {
                return ResourceManager.GetString("LaunchAngle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wall Crossing Height.
        /// </summary>
        internal static string WallCrossingHeight {
            get {
                return ResourceManager.GetString("WallCrossingHeight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Max Height.
        /// </summary>
        internal static string MaxHeight {
            get {
                return ResourceManager.GetString("MaxHeight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Spin​ Rate.
        /// </summary>
        internal static string SpinRate {
            get {
                return ResourceManager.GetString("SpinRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to G​-​Factor.
        /// </summary>
        internal static string GFactor {
            get {
                return ResourceManager.GetString("GFactor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pull Direction.
        /// </summary>
        internal static string PullDirection {
            get {
                return ResourceManager.GetString("PullDirection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Goal Crossing Time.
        /// </summary>
        internal static string GoalCrossingTime {
            get {
                return ResourceManager.GetString("GoalCrossingTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Spin Axis.
        /// </summary>
        internal static string SpinAxis {
            get {
                return ResourceManager.GetString("SpinAxis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hang Time.
        /// </summary>
        internal static string HangTime {
            get {
                return ResourceManager.GetString("HangTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Launch Direction.
        /// </summary>
        internal static string LaunchDirection {
            get {
                return ResourceManager.GetString("LaunchDirection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wall Crossing Time.
        /// </summary>
        internal static string WallCrossingTime {
            get {
                return ResourceManager.GetString("WallCrossingTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Last Measured Time.
        /// </summary>
        internal static string LastMeasuredTime {
            get {
                return ResourceManager.GetString("LastMeasuredTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Physical​ Wall Hit​ Time.
        /// </summary>
        internal static string PhysicalWallHitTime {
            get {
                return ResourceManager.GetString("PhysicalWallHitTime", resourceCulture);
            }
        }
    }
}
