/*
 * Turns strings into 64-bit signed integers for the numerical converter base. It offers a plain
 * parse, a parse with a number style the caller chooses, and a check that a double holds a whole
 * number. Both parses read with the current culture.
 */
using System;
using System.Globalization;

using LORVIVIO.Base;
using LORVIVIO.Metadata.Model.Helpers;

namespace LORVIVIO.Metadata.Model.Converters
{
    /// <summary>
    /// A string to 64 bit signed integer converter.
    /// </summary>
    public sealed class StringToInt64Converter : NumericalConverter<Int64>
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="StringToInt64Converter"/> class.
        /// </summary>
        public StringToInt64Converter()
            : base()
        {
        }
        
        public StringToInt64Converter(NumericalConstants constants)
            : base(constants)
        {
        }
        #endregion // Constructor

        #region Methods
        /// <summary>
        /// The cast drops any fraction, so the result counts only when casting it back to double
        /// gives the input: 7.0 yields 7 and true, 7.5 yields 7 and false.
        /// </summary>
        protected override bool FromDouble(double d, out Int64 result)
        {
            result = (Int64)d;
            return Object.Equals(d, (double)result);
        }

        protected override bool TryParse(string s, out Int64 result)
        {
            return Int64.TryParse(s, out result);
        }

        protected override bool TryParse(string s, NumberStyles style, out Int64 result)
        {
            return Int64.TryParse(
                s, style, System.Globalization.CultureInfo.CurrentCulture, out result);
        }
        #endregion // Methods
    } // LORVIVIO.Metadata.Model.Converters.StringToInt64Converter {Class}
} // LORVIVIO.Metadata.Model.Converters {Namespace}
