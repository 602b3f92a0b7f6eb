using System;
using System.Collections.Generic;

namespace LORVIVIO.Metadata.Model.Converters
{
    /// <summary>
    /// The converters for every type a string can be converted to, sharing one set of
    /// numerical constants.
    /// </summary>
    public sealed class ConverterCollection
    {
        #region Fields
        /// <summary>
        /// The private field used for the <see cref="Constants"/> property.
        /// </summary>
        private NumericalConstants _constants;

        /// <summary>
        /// The converters, by the type they convert to.
        /// </summary>
        private Dictionary<Type, object> _converters;
        #endregion // Fields

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="ConverterCollection"/> class.
        /// </summary>
        public ConverterCollection()
        {
            _constants = new NumericalConstants(this);
            _converters = new Dictionary<Type, object>();
            _converters.Add(typeof(bool), new StringToBoolConverter());
            _converters.Add(typeof(Guid), new StringToGuidConverter());
            _converters.Add(typeof(sbyte), new StringToInt8Converter(_constants));
            _converters.Add(typeof(byte), new StringToUnsignedInt8Converter(_constants));
            _converters.Add(typeof(Int16), new StringToInt16Converter(_constants));
            _converters.Add(typeof(UInt16), new StringToUnsignedInt16Converter(_constants));
            _converters.Add(typeof(Int32), new StringToInt32Converter(_constants));
            _converters.Add(typeof(UInt32), new StringToUnsignedInt32Converter(_constants));
            _converters.Add(typeof(Int64), new StringToInt64Converter(_constants));
            _converters.Add(typeof(UInt64), new StringToUnsignedInt64Converter(_constants));
            _converters.Add(typeof(float), new StringToFloatConverter(_constants));
            _converters.Add(typeof(double), new StringToDoubleConverter(_constants));
        }
        #endregion // Constructor

        #region Properties
        /// <summary>
        /// Gets the numerical constants that the numerical converters use.
        /// </summary>
        public NumericalConstants Constants
        {
            get { return _constants; }
        }
        #endregion // Properties

        #region Methods
        /// <summary>
        /// Gets the converter for the specified type.
        /// </summary>
        /// <typeparam name="T">
        /// The type to convert strings to.
        /// </typeparam>
        /// <returns>
        /// The converter for the type.
        /// </returns>
        public IConverter<T> GetConverter<T>()
        {
            object converter;
            if (!_converters.TryGetValue(typeof(T), out converter))
            {
                throw new NotSupportedException(
                    "There is no converter for the type " + typeof(T).Name + ".");
            }

            return (IConverter<T>)converter;
        }
        #endregion // Methods
    } // LORVIVIO.Metadata.Model.Converters.ConverterCollection {Class}
} // LORVIVIO.Metadata.Model.Converters {Namespace}
