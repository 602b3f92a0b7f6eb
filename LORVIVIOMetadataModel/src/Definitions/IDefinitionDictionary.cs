using LORVIVIO.Base;

namespace LORVIVIO.Metadata.Model.Definitions
{
    /// <summary>
    /// Represents the collection of definitions that structures, enumerations and constants are
    /// looked up in, and that converts attribute values with the constants it knows.
    /// </summary>
    public interface IDefinitionDictionary
    {
        #region Methods
        /// <summary>
        /// Gets the first enumeration with the specified data type name; otherwise, null.
        /// </summary>
        IEnumeration GetEnumeration(string type);

        /// <summary>
        /// Gets the first structure with the specified data type; otherwise, null.
        /// </summary>
        IStructure GetStructure(string name);

        /// <summary>
        /// Loads the definitions from the specified file.
        /// </summary>
        void LoadFile(string filename);

        /// <summary>
        /// Converts the specified string into the specified type; the fallback on failure.
        /// </summary>
        T To<T>(string s, T fallback);

        /// <summary>
        /// Gets the attempted converted value of the specified string.
        /// </summary>
        TryResult<T> TryTo<T>(string s, T fallback);

        /// <summary>
        /// Gets the attempted converted values of the specified string, as an array of the
        /// specified size.
        /// </summary>
        TryResult<T[]> TryTo<T>(string s, int count, T fallback);

        /// <summary>
        /// Checks whether the specified string can be converted into the specified type.
        /// </summary>
        bool Validate<T>(string s, bool treatNullAsValid);
        #endregion Methods
    } // LORVIVIO.Metadata.Model.Definitions.IDefinitionDictionary {Interface}
} // LORVIVIO.Metadata.Model.Definitions {Namespace}
