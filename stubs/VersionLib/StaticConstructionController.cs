// Stand-in for the outside VersionLib library: switches the program sets before it builds its
// version record. They are kept as set and nothing else in this stand-in reads them.
namespace VersionLib
{
    public static class StaticConstructionController
    {
        public static bool FunctionEnabled { get; set; }

        public static bool AutomaticallyCreateIniFile { get; set; }

        public static bool AutomaticallySetReleaseDate { get; set; }
    }
}
