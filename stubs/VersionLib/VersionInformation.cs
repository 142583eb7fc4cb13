// Stand-in for the outside VersionLib library: the version/licence record that DCS_100 fills in
// and stores with Serializer. Plain properties, no behaviour of their own.
namespace VersionLib
{
    /// <summary>
    /// A record of application and device identity. AppID holds whatever the caller gives it
    /// (an int or a byte array); Key holds the string[] parts of a file name.
    /// </summary>
    public class VersionInformation
    {
        public object AppID { get; set; }

        public int DeviceID { get; set; }

        public int MachineType { get; set; }

        public string ReleaseVersion { get; set; }

        public string HardwareVersion { get; set; }

        public byte[] ByteArrayData { get; set; }

        public object Key { get; set; }
    }
}
