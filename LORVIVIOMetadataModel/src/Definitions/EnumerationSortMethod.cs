namespace LORVIVIO.Metadata.Model.Definitions
{
    /// <summary>
    /// Represents the valid sorting methods.
    /// </summary>
    public enum EnumerationSortMethod
    {
        /// <summary>
        /// Represents the default sort type. ie. None for non-enumerations and Alphabetical
        /// for enumeration types
        /// </summary>
        Default = None,

        /// <summary>
        /// The constants will be returned in the order they were declared in the xml file.
        /// </summary>
        None = 0,

        /// <summary>
        /// The constants will be returned in ascending alphabetical order.
        /// </summary>
        Alphabetical,

        /// <summary>
        /// The constants will be returned in ascending order based on their value.
        /// </summary>
        Value
    }

} // LORVIVIO.Metadata.Model.Definitions namespace
