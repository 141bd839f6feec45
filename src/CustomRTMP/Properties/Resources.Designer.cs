namespace CustomRTMP.Properties {


    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        

        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("CustomRTMP.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        

        internal static global::System.Drawing.Bitmap _16x16_CustomRtmp {
            get {
                object obj = ResourceManager.GetObject("_16x16_CustomRtmp", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        

        internal static global::System.Drawing.Bitmap BigBorderBottom {
            get {
                object obj = ResourceManager.GetObject("BigBorderBottom", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        

        internal static global::System.Drawing.Bitmap BigBorderSide {
            get {
                object obj = ResourceManager.GetObject("BigBorderSide", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        

        internal static global::System.Drawing.Bitmap BigBorderTop {
            get {
                object obj = ResourceManager.GetObject("BigBorderTop", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        

        internal static global::System.Drawing.Bitmap button_bg {
            get {
                object obj = ResourceManager.GetObject("button_bg", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        

        internal static global::System.Drawing.Bitmap button_bg_down {
            get {
                object obj = ResourceManager.GetObject("button_bg_down", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        

        internal static global::System.Drawing.Bitmap button_bg_hover {
            get {
                object obj = ResourceManager.GetObject("button_bg_hover", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        

        internal static global::System.Drawing.Bitmap icon_customrtmp {
            get {
                object obj = ResourceManager.GetObject("icon_customrtmp", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        

        internal static global::System.Drawing.Bitmap icon_settings {
            get {
                object obj = ResourceManager.GetObject("icon_settings", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
    }
}
