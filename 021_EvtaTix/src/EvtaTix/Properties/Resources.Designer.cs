namespace EvtaTix.Properties {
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
                    resourceMan = new global::System.Resources.ResourceManager("EvtaTix.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static System.Drawing.Bitmap btn_sml_compressed {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("btn_sml_compressed")));
            }
        }
        
        internal static System.Drawing.Bitmap btn_sml_hover {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("btn_sml_hover")));
            }
        }
        
        internal static System.Drawing.Bitmap btn_sml_static {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("btn_sml_static")));
            }
        }
    }
}
