/*
 * Converts strings to UInt16 by plugging UInt16's own parsing into the NumericalConverter chain,
 * so a value may be written in decimal or hex, as a constant name, or as an arithmetic expression.
 */
using System;
using System.Globalization;

using LORVIVIO.Base;
using LORVIVIO.Metadata.Model.Helpers;

namespace LORVIVIO.Metadata.Model.Converters
{
    /// <summary>
    /// A string to 16 bit unsigned integer converter.
    /// </summary>
    public sealed class StringToUnsignedInt16Converter : NumericalConverter<UInt16>
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="StringToUnsignedInt16Converter"/>
        /// class.
        /// </summary>
        public StringToUnsignedInt16Converter()
            : base()
        {
        }
        
        /// <summary>
        /// Passing a constants table lets names resolve both on their own and inside expressions.
        /// </summary>
        public StringToUnsignedInt16Converter(NumericalConstants constants)
            : base(constants)
        {
        }
        #endregion // Constructor

        #region Methods
        /// <summary>
        /// The cast alone can drop a fraction or lose an out-of-range value, so success is decided
        /// by casting back and comparing. 500.0 passes, 0.5 gives 0 and fails, and both -1 and
        /// 70000 fail because UInt16 holds only 0 to 65535.
        /// </summary>
        protected override bool FromDouble(double d, out UInt16 result)
        {
            result = (UInt16)d;
            return Object.Equals(d, (double)result);
        }

        protected override bool TryParse(string s, out UInt16 result)
        {
            return UInt16.TryParse(s, out result);
        }

        protected override bool TryParse(string s, NumberStyles style, out UInt16 result)
        {
            // With HexNumber there is no sign, so "FFFF" gives 65535 and a leading '-' fails here.
            return UInt16.TryParse(
                s, style, System.Globalization.CultureInfo.CurrentCulture, out result);
        }
        #endregion // Methods
    } // LORVIVIO.Metadata.Model.Converters.StringToUnsignedInt16Converter
} // LORVIVIO.Metadata.Model.Converters {Namespace}
