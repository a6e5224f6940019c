/*
 * Carries an update's assembly version, title and download path as plain properties.
 */
using System;

namespace com.SIMDispatcher.Shared.Models
{
    public class UpdateVersionInformation
    {
        public Version AssemblyVersion { get; set; }
        public string Title { get; set; }
		public string PathDownload { get; set; }
    }
}
