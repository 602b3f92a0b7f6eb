using LORVIVIO.Editor.Model;

namespace LORVIVIO.Metadata.Model.Definitions
{
    /// <summary>
    /// Represents an enumeration definition: a finite set of named constants.
    /// </summary>
    public interface IEnumeration : IDefinition
    {
        #region Properties
        /// <summary>
        /// Gets the enumeration constants that are defined in this enumeration.
        /// </summary>
        ReadOnlyModelCollection<IEnumConstant> EnumConstants { get; }

        /// <summary>
        /// Gets the method used to generate the values of the constants.
        /// </summary>
        EnumValueGenerator ValueGenerator { get; }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Creates a deep copy of this enumeration.
        /// </summary>
        new IEnumeration Clone();

        /// <summary>
        /// Gets the index of the constant with the specified name; otherwise, -1.
        /// </summary>
        int GetIndexOf(string name);
        #endregion Methods
    } // LORVIVIO.Metadata.Model.Definitions.IEnumeration {Interface}
} // LORVIVIO.Metadata.Model.Definitions {Namespace}
