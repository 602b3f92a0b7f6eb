using System;
using LORVIVIO.Editor.Model;

namespace LORVIVIO.Metadata.Model.Definitions.Members
{
    /// <summary>
    /// Represents a member of a metadata structure definition.
    /// </summary>
    public interface IMember : IModel, IEquatable<IMember>
    {
        #region Properties
        /// <summary>
        /// Gets a value indicating whether a tunable can be made from this member.
        /// </summary>
        bool CanBeInstanced { get; }

        /// <summary>
        /// Gets the name of the element that holds this member's value in a metadata file.
        /// </summary>
        string MetadataName { get; }

        /// <summary>
        /// Gets the name of this member.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the name of the member type; the element name in a definition file.
        /// </summary>
        string TypeName { get; }
        #endregion Properties
    } // LORVIVIO.Metadata.Model.Definitions.Members.IMember {Interface}
} // LORVIVIO.Metadata.Model.Definitions.Members {Namespace}
