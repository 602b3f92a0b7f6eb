using System.ComponentModel;

namespace LORVIVIO.Metadata.Model.Definitions.Members
{
    /// <summary>
    /// Enumeration to define what kind of map a metadata structure member represents.
    /// </summary>
    public enum MapType
    {
        /// <summary>
        /// The map type is unknown.
        /// </summary>
        [Description("Unknown")]
        Unknown,

        /// <summary>
        /// The map type is unrecognised.
        /// </summary>
        [Description("Unrecognised")]
        Unrecognised,

        /// <summary>
        /// A Key/Value based map where each item is a structure who's first element is the key and the
        /// second element is the value.
        /// </summary>
        [Description("A Key/Value based map where each item is a structure who's first element is the key and the second element is the value.")]
        AtMap,

        /// <summary>
        /// A set of Key/Value based maps where each inner element has a single key matched to a single value.
        /// </summary>
        [Description("A set of Key/Value based maps where each inner map has a single key to a single value.")]
        AtBinary
    }
}
