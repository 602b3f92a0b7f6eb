using System.Xml;
using LORVIVIO.Editor.Model;

namespace LORVIVIO.Metadata.Model.Definitions
{
    /// <summary>
    /// Represents one named constant of an enumeration.
    /// </summary>
    public interface IEnumConstant : IModel
    {
        #region Properties
        /// <summary>
        /// Gets the file location this constant was loaded from.
        /// </summary>
        FileLocation Location { get; }

        /// <summary>
        /// Gets the name of the constant.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the value of the constant.
        /// </summary>
        long Value { get; }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Creates a copy of this constant.
        /// </summary>
        new IEnumConstant Clone();

        /// <summary>
        /// Writes the attributes of this constant to the specified writer.
        /// </summary>
        void Serialise(XmlWriter writer);
        #endregion Methods
    } // LORVIVIO.Metadata.Model.Definitions.IEnumConstant {Interface}
} // LORVIVIO.Metadata.Model.Definitions {Namespace}
