using System.Diagnostics.CodeAnalysis;

namespace CydaNia
{
	/// <summary>
	/// Legal Notice object with display info
	/// </summary>
	[System.Serializable]
	public class LegalNotice
	{
		/// <summary>
		/// The frquency in which to display notice
		/// </summary>
        public DisplayTime DisplayTimes { get; set; }
		/// <summary>
		/// The notice
		/// </summary>
        public string DisplayNotice { get; set; }

        /// <summary>
        /// Create a new LegalNotice object
        /// </summary>
        public LegalNotice()
        {
            // Set explicitly because the enum's zero value is Install, which would otherwise be
            // the default.
            DisplayTimes = DisplayTime.NotSet;
            DisplayNotice = string.Empty;
        }

        /// <summary>
        /// The display time of the legal notice
        /// </summary>
        public enum DisplayTime
        {
            /// <summary>
            /// Display notice at install only
            /// </summary>
            Install, 
            /// <summary>
            /// Display notice at startup only
            /// </summary>
            Startup,  
            /// <summary>
            /// Display at both install and startup
            /// </summary>
            Both,  
            /// <summary>
            /// Not set or invalid
            /// </summary>
            NotSet
        }
    }
}
