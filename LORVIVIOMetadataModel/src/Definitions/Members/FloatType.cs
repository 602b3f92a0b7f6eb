using System.ComponentModel;

namespace LORVIVIO.Metadata.Model.Definitions.Members
{
    /// <summary>
    /// Enumeration to define what kind of float a metadata structure member represents.
    /// </summary>
    public enum FloatType
    {
        /// <summary>
        /// The standard float type.
        /// </summary>
        [Description("Standard")]
        Standard,

        /// <summary>
        /// The float type for this member is unrecognised.
        /// </summary>
        [Description("Unrecognised")]
        Unrecognised,

        /// <summary>
        /// This float represents a angle in degrees.
        /// </summary>
        [Description("This float represents a angle in degrees.")]
        Angle
    }
}
