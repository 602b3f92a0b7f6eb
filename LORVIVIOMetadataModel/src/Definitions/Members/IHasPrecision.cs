using LORVIVIO.Editor.Model;

namespace LORVIVIO.Metadata.Model.Definitions.Members
{
    /// <summary>
    /// Defines a model that has a precision property
    /// </summary>
    public interface IHasPrecision : IMember
    {
        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether this float represents a normal float or a high
        /// precision float.
        /// </summary>
        bool HighPrecision { get; set; }

        #endregion
    }
} // LORVIVIO.Metadata.Model.Definitions.Members
