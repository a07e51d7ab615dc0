using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace WP7_VoiceRecorder.resources
{
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [DebuggerNonUserCode]
    public class AppResx
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal AppResx()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static ResourceManager ResourceManager
        {
            get
            {
                if (ReferenceEquals(resourceMan, null))
                {
                    ResourceManager manager = new ResourceManager("WP7_VoiceRecorder.resources.AppResx", typeof(AppResx).Assembly);
                    resourceMan = manager;
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string AppName
        {
            get { return ResourceManager.GetString("AppName", resourceCulture); }
        }

        public static string ButtonAbout
        {
            get { return ResourceManager.GetString("ButtonAbout", resourceCulture); }
        }

        public static string ButtonClose
        {
            get { return ResourceManager.GetString("ButtonClose", resourceCulture); }
        }

        public static string ButtonGetFullVersion
        {
            get { return ResourceManager.GetString("ButtonGetFullVersion", resourceCulture); }
        }

        public static string ButtonOnTheWeb
        {
            get { return ResourceManager.GetString("ButtonOnTheWeb", resourceCulture); }
        }

        public static string ButtonPause
        {
            get { return ResourceManager.GetString("ButtonPause", resourceCulture); }
        }

        public static string ButtonPlay
        {
            get { return ResourceManager.GetString("ButtonPlay", resourceCulture); }
        }

        public static string ButtonRecord
        {
            get { return ResourceManager.GetString("ButtonRecord", resourceCulture); }
        }

        public static string ButtonReview
        {
            get { return ResourceManager.GetString("ButtonReview", resourceCulture); }
        }

        public static string ButtonStop
        {
            get { return ResourceManager.GetString("ButtonStop", resourceCulture); }
        }

        public static string TextAreYouSureNotToSave
        {
            get { return ResourceManager.GetString("TextAreYouSureNotToSave", resourceCulture); }
        }

        public static string TextAreYouSureToDelete
        {
            get { return ResourceManager.GetString("TextAreYouSureToDelete", resourceCulture); }
        }

        public static string TextEmail
        {
            get { return ResourceManager.GetString("TextEmail", resourceCulture); }
        }

        public static string TextInfo
        {
            get { return ResourceManager.GetString("TextInfo", resourceCulture); }
        }

        public static string TextInfoText
        {
            get { return ResourceManager.GetString("TextInfoText", resourceCulture); }
        }

        public static string TextInfoTrialText
        {
            get { return ResourceManager.GetString("TextInfoTrialText", resourceCulture); }
        }

        public static string TextLanguage
        {
            get { return ResourceManager.GetString("TextLanguage", resourceCulture); }
        }

        public static string TextPause
        {
            get { return ResourceManager.GetString("TextPause", resourceCulture); }
        }

        public static string TextPlay
        {
            get { return ResourceManager.GetString("TextPlay", resourceCulture); }
        }

        public static string TextPlayRecord
        {
            get { return ResourceManager.GetString("TextPlayRecord", resourceCulture); }
        }

        public static string TextReady
        {
            get { return ResourceManager.GetString("TextReady", resourceCulture); }
        }

        public static string TextRecord
        {
            get { return ResourceManager.GetString("TextRecord", resourceCulture); }
        }

        public static string TextRecordName
        {
            get { return ResourceManager.GetString("TextRecordName", resourceCulture); }
        }

        public static string TextReviewQuestion
        {
            get { return ResourceManager.GetString("TextReviewQuestion", resourceCulture); }
        }

        public static string TextReviewTitle
        {
            get { return ResourceManager.GetString("TextReviewTitle", resourceCulture); }
        }

        public static string TextSave
        {
            get { return ResourceManager.GetString("TextSave", resourceCulture); }
        }

        public static string TextSaved
        {
            get { return ResourceManager.GetString("TextSaved", resourceCulture); }
        }

        public static string TextSaveIt
        {
            get { return ResourceManager.GetString("TextSaveIt", resourceCulture); }
        }

        public static string TextStop
        {
            get { return ResourceManager.GetString("TextStop", resourceCulture); }
        }

        public static string TextTrialOver
        {
            get { return ResourceManager.GetString("TextTrialOver", resourceCulture); }
        }

        public static string TextVersion
        {
            get { return ResourceManager.GetString("TextVersion", resourceCulture); }
        }

        public static string TextVoiceRecorderList
        {
            get { return ResourceManager.GetString("TextVoiceRecorderList", resourceCulture); }
        }

        public static string TextWeb
        {
            get { return ResourceManager.GetString("TextWeb", resourceCulture); }
        }
    }
}
