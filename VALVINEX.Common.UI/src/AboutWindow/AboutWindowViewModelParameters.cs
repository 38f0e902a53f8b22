namespace VALVINEX.Common.UI.AboutWindow
{
    public class AboutWindowViewModelParameters
    {
        /// <summary>
        /// The About window opens on its register tab.
        /// </summary>
        public bool OpenRegisterTab { get; set; }

        /// <summary>
        /// The About window opens ready for a key: the key box has the focus.
        /// </summary>
        public bool LaunchRegisterFunction { get; set; }

        public string LicenseServerUrl { get; set; }

        public int LicenseServerRequestLimitMs { get; set; }
    }
}
