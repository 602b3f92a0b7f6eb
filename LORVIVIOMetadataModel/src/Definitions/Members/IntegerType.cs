using System.ComponentModel;

namespace LORVIVIO.Metadata.Model.Definitions.Members
{
    /// <summary>
    /// Enumeration to define what kind of integer a metadata structure member represents.
    /// </summary>
    public enum IntegerType
    {
        /// <summary>
        /// The standard integer type
        /// </summary>
        [Description("Standard")]
        Standard,

        /// <summary>
        /// An unrecognised integer type
        /// </summary>
        [Description("Unrecognised")]
        Unrecognised,

        /// <summary>
        /// An integer representing a colour
        /// </summary>
        [Description("Integer representing a colour.")]
        Colour
    }
}
