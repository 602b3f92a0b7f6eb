using System;

using LORVIVIO.Base;

namespace LORVIVIO.Metadata.Model.Converters
{
    /// <summary>
    /// A string to <see cref="Guid"/> converter.
    /// </summary>
    public class StringToGuidConverter : ConverterBase<Guid>
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="StringToGuidConverter"/> class.
        /// </summary>
        public StringToGuidConverter()
            : base()
        {
        }
        #endregion // Constructor

        #region Methods
        /// <summary>
        /// Attempts to convert the value to it's .NET equivalent.
        /// </summary>
        /// <param name="value">
        /// The value that should be converted to it's .NET equivalent.
        /// </param>
        /// <param name="fallback">
        /// The value to return if the value cannot be converted to it's .NET equivalent.
        /// </param>
        /// <param name="methods">
        /// Any additional methods that should be tried when attempting the conversion.
        /// </param>
        /// <returns>
        /// A try result object containing whether or not the conversion was a success
        /// together with the converted value.
        /// </returns>
        protected override TryResult<Guid> Try(string value, Guid fallback, Methods methods)
        {
            if (String.IsNullOrWhiteSpace(value))
            {
                return new TryResult<Guid>(fallback, false);
            }
            value = value.Trim();
            
            Guid guidValue = Guid.Empty;
            if (Guid.TryParse(value, out guidValue))
            {
                return new TryResult<Guid>(guidValue, true);
            }

            return new TryResult<Guid>(fallback, false);
        }
        #endregion // Methods
    } // LORVIVIO.Metadata.Model.Converters.StringToGuidConverter {Class}
} // LORVIVIO.Metadata.Model.Converters
