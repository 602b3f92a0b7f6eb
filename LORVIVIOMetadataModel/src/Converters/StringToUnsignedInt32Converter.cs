/*
 * Turns strings into 32-bit unsigned integers for the numerical converter base. It offers a plain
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
    /// A string to 32 bit unsigned integer converter.
    /// </summary>
    public sealed class StringToUnsignedInt32Converter : NumericalConverter<UInt32>
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="StringToUnsignedInt32Converter"/> class.
        /// </summary>
        public StringToUnsignedInt32Converter()
            : base()
        {
        }
        
        public StringToUnsignedInt32Converter(NumericalConstants constants)
            : base(constants)
        {
        }
        #endregion // Constructor

        #region Methods
        /// <summary>
        /// The cast drops any fraction, so the result counts only when casting it back to double
        /// gives the input: 300.0 yields 300 and true, 300.25 yields 300 and false.
        /// </summary>
        protected override bool FromDouble(double d, out UInt32 result)
        {
            result = (UInt32)d;
            return Object.Equals(d, (double)result);
        }

        protected override bool TryParse(string s, out UInt32 result)
        {
            // The default integer style takes a sign, yet a negative number such as -1 fails here.
            return UInt32.TryParse(s, out result);
        }

        protected override bool TryParse(string s, NumberStyles style, out UInt32 result)
        {
            return UInt32.TryParse(
                s, style, System.Globalization.CultureInfo.CurrentCulture, out result);
        }
        #endregion // Methods
    } // LORVIVIO.Metadata.Model.Converters.StringToUnsignedInt32Converter {Class}
} // LORVIVIO.Metadata.Model.Converters {Namespace}
