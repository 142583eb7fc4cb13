// Stand-in for the Spire library's licence entry point (namespace Spire.License). It only keeps
// the stream it is given; it checks nothing and unlocks nothing.
using System.IO;

namespace Spire.License
{
    public static class LicenseProvider
    {
        /// <summary>
        /// The stream last passed to SetLicenseFileStream (null before that).
        /// </summary>
        internal static Stream LicenseStream { get; private set; }

        public static void SetLicenseFileStream(Stream stream)
        {
            LicenseStream = stream;
        }
    }
}
