using System;
using System.Globalization;

using LORVIVIO.Base;
using LORVIVIO.Metadata.Model.Helpers;

namespace LORVIVIO.Metadata.Model.Converters
{
    /// <summary>
    /// A string to double precision floating point converter.
    /// </summary>
    public sealed class StringToDoubleConverter : NumericalConverter<Double>
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="StringToDoubleConverter"/> class.
        /// </summary>
        public StringToDoubleConverter()
            : base()
        {
        }
        
        public StringToDoubleConverter(NumericalConstants constants)
            : base(constants)
        {
        }
        #endregion // Constructor

        #region Methods
        protected override bool FromDouble(double d, out Double result)
        {
            result = d;
            return true;
        }

        protected override bool TryParse(string s, out Double result)
        {
            return Double.TryParse(s, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result);
        }

        protected override bool TryParse(string s, NumberStyles style, out Double result)
        {
            // Floating point types don't take the hex number style: read it as an integer.
            Int64 value;
            bool success = Int64.TryParse(
                s, style, System.Globalization.CultureInfo.CurrentCulture, out value);
            result = value;
            return success;
        }
        #endregion // Methods
    } // LORVIVIO.Metadata.Model.Converters.StringToDoubleConverter {Class}
} // LORVIVIO.Metadata.Model.Converters {Namespace}
