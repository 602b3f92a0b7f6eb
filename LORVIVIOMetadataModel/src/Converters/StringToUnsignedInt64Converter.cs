/*
 * Turns strings into 64-bit unsigned integers for the numerical converter base. It offers a plain
 * parse, a parse with a number style the caller chooses, and a whole-number check on doubles. Both
 * parses read with the current culture.
 */
using System;
using System.Globalization;

using LORVIVIO.Base;
using LORVIVIO.Metadata.Model.Helpers;

namespace LORVIVIO.Metadata.Model.Converters
{
    /// <summary>
    /// A string to 64 bit unsigned integer converter.
    /// </summary>
    public sealed class StringToUnsignedInt64Converter : NumericalConverter<UInt64>
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="StringToUnsignedInt64Converter"/> class.
        /// </summary>
        public StringToUnsignedInt64Converter()
            : base()
        {
        }
        
        public StringToUnsignedInt64Converter(NumericalConstants constants)
            : base(constants)
        {
        }
        #endregion // Constructor

        #region Methods
        /// <summary>
        /// The cast drops any fraction, so the result counts only when casting it back to double
        /// gives the input: 12.0 yields 12 and true, 12.9 yields 12 and false.
        /// </summary>
        protected override bool FromDouble(double d, out UInt64 result)
        {
            result = (UInt64)d;
            return Object.Equals(d, (double)result);
        }

        protected override bool TryParse(string s, out UInt64 result)
        {
            return UInt64.TryParse(s, out result);
        }

        /// <summary>
        /// With NumberStyles.HexNumber, for example, "FF" reads as 255.
        /// </summary>
        protected override bool TryParse(string s, NumberStyles style, out UInt64 result)
        {
            return UInt64.TryParse(
                s, style, System.Globalization.CultureInfo.CurrentCulture, out result);
        }
        #endregion // Methods
    } // LORVIVIO.Metadata.Model.Converters.StringToUnsignedInt64Converter {Class}
} // LORVIVIO.Metadata.Model.Converters {Namespace}
