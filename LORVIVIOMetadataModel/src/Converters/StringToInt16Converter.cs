/*
 * Converts strings to Int16 by plugging Int16's own parsing into the NumericalConverter chain, so
 * a value may be written in decimal or hex, as a constant name, or as an arithmetic expression.
 */
using System;
using System.Globalization;

using LORVIVIO.Base;
using LORVIVIO.Metadata.Model.Helpers;

namespace LORVIVIO.Metadata.Model.Converters
{
    /// <summary>
    /// A string to 16 bit signed integer converter.
    /// </summary>
    public sealed class StringToInt16Converter : NumericalConverter<Int16>
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="StringToInt16Converter"/> class.
        /// </summary>
        public StringToInt16Converter()
            : base()
        {
        }
        
        /// <summary>
        /// Passing a constants table lets names resolve both on their own and inside expressions.
        /// </summary>
        public StringToInt16Converter(NumericalConstants constants)
            : base(constants)
        {
        }
        #endregion // Constructor

        #region Methods
        /// <summary>
        /// The cast alone can drop a fraction or lose an out-of-range value, so success is decided
        /// by casting back and comparing. 12.0 passes, 12.5 gives 12 and fails, and 40000 cannot be
        /// held, so it fails.
        /// </summary>
        protected override bool FromDouble(double d, out short result)
        {
            result = (Int16)d;
            return Object.Equals(d, (double)result);
        }

        protected override bool TryParse(string s, out Int16 result)
        {
            return Int16.TryParse(s, out result);
        }

        protected override bool TryParse(string s, NumberStyles style, out Int16 result)
        {
            // With HexNumber, a signed parse reads the digits as the raw 16-bit pattern, so "FFFF"
            // gives -1.
            return Int16.TryParse(
                s, style, System.Globalization.CultureInfo.CurrentCulture, out result);
        }
        #endregion // Methods
    } // LORVIVIO.Metadata.Model.Converters.StringToInt16Converter {Class}
} // LORVIVIO.Metadata.Model.Converters {Namespace}
