#pragma warning disable 1591

namespace PrivaDor.Droid {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "12.2.8.165")]
    public partial class Resource {
        static Resource() {
            global::Android.Runtime.ResourceIdManager.UpdateIdValues();
        }
        
        public partial class Id {
            
            // aapt resource value: 0x7F0800B4
            public const int simpleRatingBar = 2131230900;
        }
        
        public partial class Layout {
            
            // aapt resource value: 0x7F0B001C
            public const int rating_dialog = 2131427356;
            
            // aapt resource value: 0x7F0B0020
            public const int Tabbar = 2131427360;
            
            // aapt resource value: 0x7F0B0021
            public const int Toolbar = 2131427361;
        }
    }
}

#pragma warning restore 1591
