namespace Synoro.Products.Validation.Properties {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Synoro.Products.Validation.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please fill in or delete the empty row..
        /// </summary>
        public static string Validation_MsgBox_EmptyLine_Text {
            get {
                return ResourceManager.GetString("Validation_MsgBox_EmptyLine_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please enter at least one row..
        /// </summary>
        public static string Validation_MsgBox_EmptyTable_Text {
            get {
                return ResourceManager.GetString("Validation_MsgBox_EmptyTable_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to  is used more than once..
        /// </summary>
        public static string Validation_MsgBox_MultipleUseOfItem_Text {
            get {
                return ResourceManager.GetString("Validation_MsgBox_MultipleUseOfItem_Text", resourceCulture);
            }
        }
    }
}
