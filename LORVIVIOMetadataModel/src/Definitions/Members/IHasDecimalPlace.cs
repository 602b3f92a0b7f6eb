using LORVIVIO.Editor.Model;

namespace LORVIVIO.Metadata.Model.Definitions.Members
{
    /// <summary>
    /// Defines a model that has a decimal place property
    /// </summary>
    public interface IHasDecimalPlace : IMember
    {
        #region Properties

        /// <summary>
        /// Gets or sets the decimal places bounding value
        /// </summary>
        short DecimalPlaces { get; set; }

        #endregion
    }
} // LORVIVIO.Metadata.Model.Definitions.Members
