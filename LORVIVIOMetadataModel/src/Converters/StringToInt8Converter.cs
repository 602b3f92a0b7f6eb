/*
 * Converts strings to SByte by plugging SByte's own parsing into the NumericalConverter chain, so
 * a value may be written in decimal or hex, as a constant name, or as an arithmetic expression.
 */
using System;
using System.Globalization;

using LORVIVIO.Base;
using LORVIVIO.Metadata.Model.Helpers;

namespace LORVIVIO.Metadata.Model.Converters
{
    /// <summary>
    /// A string to 8 bit signed integer converter.
    /// </summary>
    public sealed class StringToInt8Converter : NumericalConverter<SByte>
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="StringToInt8Converter"/> class.
        /// </summary>
        public StringToInt8Converter()
            : base()
        {
        }
        
        /// <summary>
        /// Passing a constants table lets names resolve both on their own and inside expressions.
        /// </summary>
        public StringToInt8Converter(NumericalConstants constants)
            : base(constants)
        {
        }
        #endregion // Constructor
        
        #region Methods
        /// <summary>
        /// The cast alone can drop a fraction or lose an out-of-range value, so success is decided
        /// by casting back and comparing. -5.0 passes, 1.5 gives 1 and fails, and 200 is outside
        /// -128 to 127, so it fails.
        /// </summary>
        protected override bool FromDouble(double d, out sbyte result)
        {
            result = (SByte)d;
            return Object.Equals(d, (double)result);
        }

        protected override bool TryParse(string s, out SByte result)
        {
            return SByte.TryParse(s, out result);
        }

        protected override bool TryParse(string s, NumberStyles style, out SByte result)
        {
            // With HexNumber, a signed parse reads the digits as the raw 8-bit pattern, so "FF"
            // gives -1 and "80" gives -128.
            return SByte.TryParse(
                s, style, System.Globalization.CultureInfo.CurrentCulture, out result);
        }        
        #endregion // Methods
    } // LORVIVIO.Metadata.Model.Converters.StringToInt8Converter {Class}
} // LORVIVIO.Metadata.Model.Converters {Namespace}
