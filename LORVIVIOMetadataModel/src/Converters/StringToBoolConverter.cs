using System;

using LORVIVIO.Base;

namespace LORVIVIO.Metadata.Model.Converters
{
    /// <summary>
    /// A string to boolean converter.
    /// </summary>
    public sealed class StringToBoolConverter : ConverterBase<bool>
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="StringToBoolConverter"/> class.
        /// </summary>
        public StringToBoolConverter()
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
        protected override TryResult<bool> Try(string value, bool fallback, Methods methods)
        {
            if (String.IsNullOrWhiteSpace(value))
            {
                return new TryResult<bool>(fallback, false);
            }
            value = value.Trim();

            // Parse the value as a standard boolean true or false string.
            bool boolValue;
            if (Boolean.TryParse(value, out boolValue))
            {
                return new TryResult<bool>(boolValue, true);
            }

            // If the trimmed value is longer than one character it is not parsable.
            if (value.Length > 1)
            {
                return new TryResult<bool>(fallback, false);
            }

            // It might be a "0" or a "1" which means true or false.
            char character = value[0];
            if (Object.Equals(character, '1'))
            {
                return new TryResult<bool>(true, true);
            }

            if (Object.Equals(character, '0'))
            {
                return new TryResult<bool>(false, true);
            }

            return new TryResult<bool>(fallback, false);
        }
        #endregion // Methods
    } // LORVIVIO.Metadata.Model.Converters.StringToBoolConverter {Class}
} // LORVIVIO.Metadata.Model.Converters {Namespace}
