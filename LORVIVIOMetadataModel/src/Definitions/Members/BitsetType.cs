using System.ComponentModel;

namespace LORVIVIO.Metadata.Model.Definitions.Members
{
    /// <summary>
    /// Enumeration to define what kind of bitset a metadata structure member represents.
    /// </summary>
    public enum BitsetType
    {
        /// <summary>
        /// The bitset type is unknown.
        /// </summary>
        [Description("Unknown")]
        Unknown,

        /// <summary>
        /// The bitset type is unrecognised.
        /// </summary>
        [Description("Unrecognised")]
        Unrecognised,

        /// <summary>
        /// A statically sized bitset with a size of 8 representing the number of bits.
        /// </summary>
        [Description("#8; Only fields of a size of 8 will serialise their string value as an integer while all others will serialise their string value as a string.")]
        Fixed8,

        /// <summary>
        /// A statically sized bitset with a size of 16 representing the number of bits.
        /// </summary>
        [Description("#16; Only fields of a size of 16 will serialise their string value as an integer while all others will serialise their string value as a string.")]
        Fixed16,

        /// <summary>
        /// A statically sized bitset with a size of 32 representing the number of bits.
        /// </summary>
        [Description("#32; Only fields of a size of 32 will serialise their string value as an integer while all others will serialise their string value as a string.")]
        Fixed32,

        /// <summary>
        /// The size of the bitset is statically sized by the 'width' property.
        /// </summary>
        [Description("The size of the bitset is statically sized with 'width' property.")]
        Fixed,

        /// <summary>
        /// The size of the bitset is determined at run-time.
        /// </summary>
        [Description("Size of the bitset is determined at runtime.")]
        AtBitSet,

        /// <summary>
        /// The size of the bitset is dynamically sized based on the highest value in the definition.
        /// </summary>
        [Description("The size of the bitset is dynamically sized based on the highest value in the definition.")]
        Generated
    }
}
