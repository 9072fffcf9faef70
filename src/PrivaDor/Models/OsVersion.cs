/*
 * Receives the OS type and version text that Utility.IsNewVersionAvailable deserializes from the
 * update service.
 */
using PrivaDor.CommonHelper;
using PrivaDor.ViewModels;
using System;
using System.Net.Http.Headers;


namespace PrivaDor.Models
{
    public class OsVersion
    {
        public string OS_Type { get; set; }
        public string Version { get; set; }

    }
}
