#pragma warning disable 1591
namespace ElriVia.Droid {
    
    
    /// <summary>
    /// Class containing all compiled references to Android resources.  This class lets you reference any of the resources that are compiled for 
    /// use by your Android application.  For example, if you have a layout called "Main" in your Resources/layout folder, you can reference it 
    /// in code like this:
    ///    SetContentView (Resource.Layout.Main);
    /// In addition, for each layout, a public static field will be created.  To continue the previous example, that layout could be referenced
    /// in code like this:
    ///    SetContentView (Resource.Layout.Main);
    /// This also applies to other resource categories, and they are represented in your Resource class as sub-classes of the Resource class.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "13.0.0.73")]
    public partial class Resource {
        static Resource() {
            global::Android.Runtime.ResourceIdManager.UpdateIdValues();
        }
		
		public partial class Style {
			
			static Style() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style() {
			}
		}
    }
}
#pragma warning restore 1591
