/*
 * Holds a version, a log text and a download string.
 */
using System;

namespace BRIRILIO.Model
{
    public class UpdateModel
    {
        public Version Version { get; set; }
        public string log { get; set; }
        public string download { get; set; }
    }
}
