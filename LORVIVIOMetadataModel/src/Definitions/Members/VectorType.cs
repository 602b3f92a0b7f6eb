using System.ComponentModel;

namespace LORVIVIO.Metadata.Model.Definitions.Members
{
    /// <summary>
    /// Enumeration to define what kind of vector a metadata structure member represents.
    /// </summary>
    public enum VectorType
    {
        /// <summary>
        /// The standard vector type
        /// </summary>
        [Description("Standard")]
        Standard,

        /// <summary>
        /// An unrecognised vector type
        /// </summary>
        [Description("Unrecognised")]
        Unrecognised,

        /// <summary>
        /// An vector representing a colour
        /// </summary>
        [Description("Vector representing a colour.")]
        Colour
    }
}
