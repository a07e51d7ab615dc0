using WP7_VoiceRecorder.resources;

namespace WP7_VoiceRecorder.classes
{
    #region Localization
    // Simply returns an instance of the AppResx for binding purposes
    public class LocalizedResx
    {
        private static AppResx mylocalizedresx = new AppResx();
        public AppResx MyLocalizedResx { get { return mylocalizedresx; } }
    }
    #endregion

}
