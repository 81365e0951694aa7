using Newtonsoft.Json;
using System;

namespace BRIRILIO.Model.Controller.ViewObject
{
    /// <summary>
    /// Update-check details read from JSON. AvailableUrl is excluded from the JSON, so it must be
    /// set separately.
    /// </summary>
    public class CheckerModel
    {
        /// <summary>
        /// Gets or sets the version.
        /// </summary>
        /// <value>
        /// The version.
        /// </value>
        public Version Version { get; set; }

        /// <summary>
        /// Gets or sets the log.
        /// </summary>
        /// <value>
        /// The log.
        /// </value>
        public string Log { get; set; }

        /// <summary>
        /// Gets or sets the download.
        /// </summary>
        /// <value>
        /// The download.
        /// </value>
        public string Download { get; set; }

        /// <summary>
        /// Gets or sets the available URL.
        /// </summary>
        /// <value>
        /// The available URL.
        /// </value>
        [JsonIgnore]
        public string AvailableUrl { get; set; }

        /// <summary>
        /// Gets the full download URL.
        /// </summary>
        /// <value>
        /// The full download URL.
        /// </value>
        [JsonIgnore]
        public string FullDownloadUrl => AvailableUrl + Download;
    }
}
