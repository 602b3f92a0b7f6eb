using System.Collections.Generic;
using LORVIVIO.Metadata.Model.Tunables;

namespace LORVIVIO.Metadata.Model.Definitions.Members
{
    /// <summary>
    /// Represents a member in a metadata structure that is scalar.
    /// </summary>
    public interface IScalarMember : IMember
    {
        #region Properties

        /// <summary>
        /// Gets the amount of components that represent the scalar value.
        /// </summary>
        int ScalarComponentCount { get; }

        /// <summary>
        /// Gets the string value that represents the scalar value.
        /// </summary>
        string ScalarContent { get; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Creates a tunable object representing this member.
        /// </summary>
        /// <param name="components">
        /// A collection of strings from a XML element tunable.
        /// </param>
        /// <param name="tunableParent">
        /// The tunable structure that contains the returned tunable.
        /// </param>
        /// <returns>
        /// A valid <see cref="ITunable"/> object or null if this member doesn't have a tunable representation.
        /// </returns>
        ITunable CreateTunable(List<string> components, ITunableParent tunableParent);

        #endregion Methods
    } // LORVIVIO.Metadata.Model.Definitions.Members.IScalarMember {Interface}
} // LORVIVIO.Metadata.Model.Definitions.Members {Namespace}
