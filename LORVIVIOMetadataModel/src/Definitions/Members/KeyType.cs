namespace LORVIVIO.Metadata.Model.Definitions.Members
{
    /// <summary>
    /// Enumeration to define what kind of key a metadata structure member represents.
    /// </summary>
    public enum KeyType
    {
        /// <summary>
        /// The key type is unknown.
        /// </summary>
        Unknown,

        /// <summary>
        /// The key type is unrecognised.
        /// </summary>
        Unrecognised,

        /// <summary>
        /// A statically sized signed integer (8-bit) as the key.
        /// </summary>
        Signed8,

        /// <summary>
        /// A statically sized unsigned integer (8-bit) as the key.
        /// </summary>
        Unsigned8,

        /// <summary>
        /// A statically sized signed integer (16-bit) as the key.
        /// </summary>
        Signed16,

        /// <summary>
        /// A statically sized unsigned integer (16-bit) as the key.
        /// </summary>
        Unsigned16,

        /// <summary>
        /// A statically sized signed integer (32-bit) as the key.
        /// </summary>
        Signed32,

        /// <summary>
        /// A statically sized unsigned integer (32-bit) as the key.
        /// </summary>
        Unsigned32,

        /// <summary>
        /// A defined enumeration as the key.
        /// </summary>
        Enum,

        /// <summary>
        /// A defined AtHashString as the key.
        /// </summary>
        AtHashString,

        /// <summary>
        /// A defined AtHashValue as the key.
        /// </summary>
        AtHashValue
    }
}
