using LORVIVIO.Base.Logging;

namespace LORVIVIO.Metadata.Model.Definitions
{
    /// <summary>
    /// Represents a structure definition: a data type made of an ordered set of members.
    /// </summary>
    public interface IStructure : IDefinition
    {
        #region Properties
        /// <summary>
        /// Gets the name of the element that represents this structure at the root of a
        /// metadata file ('::' written as '__').
        /// </summary>
        string MetadataName { get; }

        /// <summary>
        /// Gets the name of this structure.
        /// </summary>
        string Name { get; }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Gets each member under its metadata name, with its position.
        /// </summary>
        MemberInfo GetMemberInformation();

        /// <summary>
        /// Determines whether tunables can be made from this structure, logging why not.
        /// </summary>
        bool IsValidForInstancing(ILog log);
        #endregion Methods
    } // LORVIVIO.Metadata.Model.Definitions.IStructure {Interface}
} // LORVIVIO.Metadata.Model.Definitions {Namespace}
