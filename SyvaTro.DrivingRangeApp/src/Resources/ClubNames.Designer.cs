namespace SyvaTro.DrivingRangeApp.Resources {
    using System;


    /// <summary>
    ///   A strongly-typed resource class for the translated club names, looked up by key.
    /// </summary>
    public class ClubNames {

        private static global::System.Resources.ResourceManager resourceMan;

        internal ClubNames() {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SyvaTro.DrivingRangeApp.Resources.ClubNames", typeof(ClubNames).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
    }
}
