using System;
using System.Globalization;

using LORVIVIO.Base;
using LORVIVIO.Metadata.Model.Helpers;

namespace LORVIVIO.Metadata.Model.Converters
{
    /// <summary>
    /// A string to single precision floating point converter.
    /// </summary>
    public sealed class StringToFloatConverter : NumericalConverter<Single>
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="StringToFloatConverter"/> class.
        /// </summary>
        public StringToFloatConverter()
            : base()
        {
        }
        
        public StringToFloatConverter(NumericalConstants constants)
            : base(constants)
        {
        }
        #endregion // Constructor

        #region Methods
        protected override bool FromDouble(double d, out Single result)
        {
            result = (Single)d;
            return true;
        }

        protected override bool TryParse(string s, out Single result)
        {
            return Single.TryParse(s, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result);
        }

        protected override bool TryParse(string s, NumberStyles style, out Single result)
        {
            // Floating point types don't take the hex number style: read it as an integer.
            Int64 value;
            bool success = Int64.TryParse(
                s, style, System.Globalization.CultureInfo.CurrentCulture, out value);
            result = value;
            return success;
        }
        #endregion // Methods
    } // LORVIVIO.Metadata.Model.Converters.StringToFloatConverter {Class}
} // LORVIVIO.Metadata.Model.Converters {Namespace}
