using LORVIVIO.Editor.Model;

namespace LORVIVIO.Metadata.Model.Definitions.Members
{
    /// <summary>
    /// Represents something that provides a range value.
    /// </summary>
    public interface IHasRange<T> : IHasRange
    {
        #region Properties

        /// <summary>
        /// Gets or sets the maximum bounding value.
        /// </summary>
        new T Maximum { get; set; }

        /// <summary>
        /// Gets or sets the minimum bounding value.
        /// </summary>
        new T Minimum { get; set; }

        #endregion Properties
    } // LORVIVIO.Metadata.Model.Definitions.Members.IHasRange{T} {Interface}
} // LORVIVIO.Metadata.Model.Definitions.Members {Namespace}
