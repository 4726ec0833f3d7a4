#pragma warning disable 1591

namespace Obleza.Droid {
    
    
    /// <summary>
    ///  A helper class used to reference assets, must be re-generated if something is added/changed on base xml files (from resources)
    ///  To generate a new file just delete Resource.designer.cs and update resource file (if needed) from windows context menu: Xamarin / Update Resources
    /// </summary>
    public partial class Resource {
        
        public partial class Styleable {
            
            private Styleable() {
            }
        }
        
        public partial class Xml {
            
            // aapt resource value: 0x7f110000
            public const int image_share_filepaths = 2131886080;
            
            // aapt resource value: 0x7f110001
            public const int standalone_badge = 2131886081;
            
            // aapt resource value: 0x7f110002
            public const int standalone_badge_gravity_bottom_end = 2131886082;
            
            // aapt resource value: 0x7f110003
            public const int standalone_badge_gravity_bottom_start = 2131886083;
            
            // aapt resource value: 0x7f110004
            public const int standalone_badge_gravity_top_start = 2131886084;
            
            // aapt resource value: 0x7f110005
            public const int standalone_badge_offset = 2131886085;
            
            // aapt resource value: 0x7f110006
            public const int xamarin_essentials_fileprovider_file_paths = 2131886086;
            
            static Xml() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Xml() {
            }
        }
    }
}
#pragma warning restore 1591
