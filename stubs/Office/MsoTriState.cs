// Stand-in for the Office core library (namespace Microsoft.Office.Core): the tri-state flag the
// PowerPoint automation calls take.
namespace Microsoft.Office.Core
{
    public enum MsoTriState
    {
        msoFalse,
        msoTrue,
        msoCTrue
    }
}
