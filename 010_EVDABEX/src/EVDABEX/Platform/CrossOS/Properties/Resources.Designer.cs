namespace CydaNia.UI.CrossOS.Properties {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("CydaNia.UI.CrossOS.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static System.Drawing.Bitmap button {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("button")));
            }
        }
        
        internal static System.Drawing.Bitmap button_hover {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("button_hover")));
            }
        }
        
        internal static System.Drawing.Bitmap button_press {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("button_press")));
            }
        }
    }
}
