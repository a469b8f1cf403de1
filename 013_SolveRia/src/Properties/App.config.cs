/*
 * Exposes one shared application settings object through the static Default property. The object
 * is wrapped by ApplicationSettingsBase.Synchronized so that access to it is serialized.
 */
namespace SolveRia.Properties {
    /// <summary>
    /// An application settings class.
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.8.1.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        /// <summary>
        /// Created once when the class is first used, so every read of Default returns this same
        /// wrapper.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
    }
}
