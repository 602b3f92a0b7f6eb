/*
 * Converts strings to byte by plugging byte's own parsing into the NumericalConverter chain, so a
 * value may be written in decimal or hex, as a constant name, or as an arithmetic expression.
 */
using System;
using System.Globalization;

using LORVIVIO.Base;
using LORVIVIO.Metadata.Model.Helpers;

namespace LORVIVIO.Metadata.Model.Converters
{
    /// <summary>
    /// A string to 8 bit unsigned integer converter.
    /// </summary>
    public sealed class StringToUnsignedInt8Converter : NumericalConverter<byte>
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="StringToUnsignedInt8Converter"/>
        /// class.
        /// </summary>
        public StringToUnsignedInt8Converter()
            : base()
        {
        }
        
        /// <summary>
        /// Passing a constants table lets names resolve both on their own and inside expressions.
        /// </summary>
        public StringToUnsignedInt8Converter(NumericalConstants constants)
            : base(constants)
        {
        }
        #endregion // Constructor
        
        #region Methods
        protected override bool FromDouble(double d, out byte result)
        {
            // The cast alone can drop a fraction or lose an out-of-range value, so success is
            // decided by casting back and comparing. 255.0 passes, 2.5 gives 2 and fails, and both
            // 256 and -1 fail because byte holds only 0 to 255.
            result = (byte)d;
            return Object.Equals(d, (double)result);
        }

        protected override bool TryParse(string s, out byte result)
        {
            return byte.TryParse(s, out result);
        }

        protected override bool TryParse(string s, NumberStyles style, out byte result)
        {
            // With HexNumber there is no sign, so "FF" gives 255 and "100" fails as too large.
            return byte.TryParse(
                s, style, System.Globalization.CultureInfo.CurrentCulture, out result);
        }
        #endregion // Methods
    } // LORVIVIO.Metadata.Model.Converters.StringToUnsignedInt8Converter
} // LORVIVIO.Metadata.Model.Converters {Namespace}
