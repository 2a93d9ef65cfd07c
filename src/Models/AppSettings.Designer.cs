namespace Models
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "15.9.0.0")]
    internal sealed class DesignerSettings : global::System.Configuration.ApplicationSettingsBase
    {
        
        private static DesignerSettings defaultInstance = ((DesignerSettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new DesignerSettings())));

        public static DesignerSettings GetDefault()
        {
            return defaultInstance;
        }
    }
}
