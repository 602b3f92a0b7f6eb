namespace LORVIVIO.Metadata.Model.Definitions.Members
{
    /// <summary>
    /// Enumeration to define what list type a metadata structure member represents.
    /// </summary>
    public enum StringType
    {
        /// <summary>
        /// The string type is unknown.
        /// </summary>
        Unknown,

        /// <summary>
        /// The string type is unrecognised.
        /// </summary>
        Unrecognised,

        /// <summary>
        /// A zero-terminated char *, serialised via SERIALISE_STRING_PTR; deleted by the destructor.
        /// </summary>
        Pointer,

        /// <summary>
        /// A defined zero-terminated char[] that can be modified at run-time.
        /// </summary>
        Member,

        /// <summary>
        /// A expanded defined zero- terminated char[] that can be modified at run-time; deleted by the destructor.
        /// </summary>
        Const,

        /// <summary>
        /// A size defined char*, typically serialised via SERIALISE_DATABLOCK; deleted by the destructor. Size 0 is allowed.
        /// </summary>
        AtString,

        /// <summary>
        /// A zero-terminated wchar_t *, serialised via SERIALISE_WIDESTRING_PTR; deleted by the destructor.
        /// </summary>
        WidePointer,

        /// <summary>
        /// A defined zero-terminated wchar_t[] or char[] (wide char) that can be modified at run-time.
        /// </summary>
        WideMember,

        /// <summary>
        /// A expanded defined zero-terminated wchar_t[] or char[] (wide char) that can be modified at run-time;
        /// deleted by the destructor.
        /// </summary>
        WideString,

        /// <summary>
        /// Serialised as a const string hash member, equal to atFinalHash; current tools use the string format.
        /// </summary>
        Hash,

        /// <summary>
        /// A atFinalHash, serialised as a const string hash member.
        /// </summary>
        FinalHash,

        /// <summary>
        /// A atHashValue, serialised with only a u32 hash key, no string.
        /// </summary>
        HashValue,

        /// <summary>
        /// A atPartialHashValue, serialised as normal string, but str content is not serialised; used for asset names.
        /// </summary>
        HashDev,

        /// <summary>
        /// A atNonFinalHashValue; hashes for variable lookup and nm (script native), unrecognized in generated code.
        /// </summary>
        HashBank,

        /// <summary>
        /// A atNonFinalHashString; hashes to string, printed in nm (script native). unrecognized in generated code.
        /// </summary>
        HashNotFinal
    }
}
