// Stand-in for the Spire library's licence entry point (namespace Spire.License). It takes the
// licence stream and does nothing with it: it checks nothing and unlocks nothing.
using System.IO;

namespace Spire.License
{
    public static class LicenseProvider
    {
        public static void SetLicenseFileStream(Stream stream)
        {
        }
    }
}
