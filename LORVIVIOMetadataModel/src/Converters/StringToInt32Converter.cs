/*
 * Converts strings to Int32 by plugging Int32's own parsing into the NumericalConverter chain, so
 * a value may be written in decimal or hex, as a constant name, or as an arithmetic expression.
 */
using System;
using System.Globalization;

using LORVIVIO.Base;
using LORVIVIO.Metadata.Model.Helpers;

namespace LORVIVIO.Metadata.Model.Converters
{
    /// <summary>
    /// A string to 32 bit signed integer converter.
    /// </summary>
    public sealed class StringToInt32Converter : NumericalConverter<Int32>
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="StringToInt32Converter"/> class.
        /// </summary>
        public StringToInt32Converter()
            : base()
        {
        }
        
        /// <summary>
        /// Passing a constants table lets names resolve both on their own and inside expressions.
        /// </summary>
        public StringToInt32Converter(NumericalConstants constants)
            : base(constants)
        {
        }
        #endregion // Constructor

        #region Methods
        /// <summary>
        /// The cast alone can drop a fraction or lose an out-of-range value, so success is decided
        /// by casting back and comparing. 7.0 passes, 7.5 gives 7 and fails, and 3000000000 cannot
        /// be held, so it fails.
        /// </summary>
        protected override bool FromDouble(double d, out int result)
        {
            result = (Int32)d;
            return Object.Equals(d, (double)result);
        }

        protected override bool TryParse(string s, out Int32 result)
        {
            return Int32.TryParse(s, out result);
        }

        protected override bool TryParse(string s, NumberStyles style, out Int32 result)
        {
            // With HexNumber, a signed parse reads the digits as the raw 32-bit pattern, so
            // "FFFFFFFF" gives -1.
            return Int32.TryParse(
                s, style, System.Globalization.CultureInfo.CurrentCulture, out result);
        }
        #endregion // Methods
    } // LORVIVIO.Metadata.Model.Converters.StringToInt32Converter {Class}
} // LORVIVIO.Metadata.Model.Converters {Namespace}
