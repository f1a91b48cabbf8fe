/*
 * Plain record of OS name, version and build strings, filled from version-check JSON.
 */
using System;
using ElriVia.ViewModels;

namespace ElriVia.Services
{
    public class AppModel
    {
        public string OSName { get; set; }
        public string Version { get; set; }
        public string Build { get; set; }
    }
}
