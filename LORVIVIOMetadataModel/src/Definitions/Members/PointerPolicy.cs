namespace LORVIVIO.Metadata.Model.Definitions.Members
{
    /// <summary>
    /// Enumeration to define what kind of pointer policy a metadata structure member represents.
    /// </summary>
    public enum PointerPolicy
    {
        /// <summary>
        /// The pointer policy is unknown.
        /// </summary>
        Unknown,

        /// <summary>
        /// The pointer type is unrecognised.
        /// </summary>
        Unrecognised,

        /// <summary>
        /// Serialised via SERIALISE_PTR; deleted by the destructor.
        /// </summary>
        Owner,

        /// <summary>
        /// Serialised via SERIALISE_MEMBER_PTR; deleted by the destructor.
        /// </summary>
        SimpleOwner,

        /// <summary>
        /// Serialised via SERIALISE_EXTERNAL_PTR; deleted by resource system.
        /// </summary>
        External,

        /// <summary>
        /// Serialised via SERIALISE_MEMBER_PTR; not deleted by the destructor.
        /// </summary>
        Link,

        /// <summary>
        /// Serialized via SERIALISE_LAZY_LINK; not loaded by serialisation, set in InitClass instead.
        /// </summary>
        LazyLink,
    }
}
