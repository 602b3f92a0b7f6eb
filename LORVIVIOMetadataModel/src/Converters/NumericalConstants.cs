using System;
using System.Collections.Generic;
using System.Linq;

using LORVIVIO.Base;
using LORVIVIO.Metadata.Model.Helpers;

namespace LORVIVIO.Metadata.Model.Converters
{
    public sealed class NumericalConstants
    {
        #region Nested Classes
        /// <summary>
        /// Represents a constant that is setup and can be used within an expression.
        /// </summary>
        private class Constant
        {
            #region Fields
            /// <summary>
            /// Private field used for the <see cref="ConvertedValue"/> property.
            /// </summary>
            private object _convertedValue;

            /// <summary>
            /// Private field used for the <see cref="Name"/> property.
            /// </summary>
            private string _name;

            /// <summary>
            /// Private field used for the <see cref="RawValue"/> property.
            /// </summary>
            private string _rawValue;
            #endregion Fields

            #region Constructor
            /// <summary>
            /// Initializes a new instance of the <see cref="Constant"/> class.
            /// </summary>
            /// <param name="name">
            /// The name of the constant.
            /// </param>
            /// <param name="value">
            /// The existing value of the constant.
            /// </param>
            public Constant(string name, string value)
            {
                _name = name;
                _rawValue = value;
                _convertedValue = value;
            }
            #endregion Constructor

            #region Properties
            /// <summary>
            /// Gets or sets the value of the constant.
            /// </summary>
            public object ConvertedValue
            {
                get { return _convertedValue; }
                set { _convertedValue = value; }
            }
            
            /// <summary>
            /// Gets or sets the name of the constant.
            /// </summary>
            public string Name
            {
                get { return _name; }
                set { _name = value; }
            }

            /// <summary>
            /// Gets the raw value of the constant (the value that was passed through in the
            /// constructor).
            /// </summary>
            public string RawValue
            {
                get { return _rawValue; }
            }
            #endregion // Properties
        } // NumericalConstants.Constant {Class}
        #endregion Nested Classes
        
        #region Fields
        /// <summary>
        /// A static dictionary that maps a .net type to it's corresponding numerical constant
        /// type.
        /// </summary>
        private static Dictionary<Type, NumericalConstantType> _numericalTypeMap;

        /// <summary>
        /// A dictionary containing all the types of constants that are available.
        /// </summary>
        private Dictionary<NumericalConstantType, ConstantCollection> _constants;

        /// <summary>
        /// The converter collection used to convert the raw string values for constants
        /// where required.
        /// </summary>
        private ConverterCollection _converters;

        /// <summary>
        /// A set of names representing constants the converter is currently trying to retrieve.
        /// This is used to stop infinite looping when a constant is recursively refering to
        /// itself.
        /// </summary>
        private HashSet<string> _retrievingConstant;
        #endregion // Fields
        
        #region Constructor
        /// <summary>
        /// Initializes static members of the <see cref="NumericalConstants"/> class.
        /// </summary>
        static NumericalConstants()
        {
            _numericalTypeMap = new Dictionary<Type, NumericalConstantType>();
            _numericalTypeMap.Add(typeof(Int64), NumericalConstantType.Long);
            _numericalTypeMap.Add(typeof(Int32), NumericalConstantType.Int);
            _numericalTypeMap.Add(typeof(Int16), NumericalConstantType.Short);
            _numericalTypeMap.Add(typeof(sbyte), NumericalConstantType.SignedByte);
            _numericalTypeMap.Add(typeof(UInt64), NumericalConstantType.UnsignedLong);
            _numericalTypeMap.Add(typeof(UInt32), NumericalConstantType.UnsignedInt);
            _numericalTypeMap.Add(typeof(UInt16), NumericalConstantType.UnsignedShort);
            _numericalTypeMap.Add(typeof(byte), NumericalConstantType.Byte);
            _numericalTypeMap.Add(typeof(float), NumericalConstantType.Float);
            _numericalTypeMap.Add(typeof(double), NumericalConstantType.Double);
            _numericalTypeMap.Add(typeof(decimal), NumericalConstantType.Decimal);
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="NumericalConstants"/> class.
        /// </summary>
        /// <param name="converters">
        /// The converter collection used to convert the raw string values for constants
        /// where required.
        /// </param>
        public NumericalConstants(ConverterCollection converters)
        {
            _converters = converters;
            _constants = new Dictionary<NumericalConstantType, ConstantCollection>();
            _retrievingConstant = new HashSet<string>();
        }
        #endregion // Constructor

        #region Methods
        /// <summary>
        /// Adds a new constant to this collection.
        /// </summary>
        /// <param name="name">
        /// The name of the constant.
        /// </param>
        /// <param name="value">
        /// The value of the constant.
        /// </param>
        /// <param name="type">
        /// The type of constant to add.
        /// </param>
        public void Add(string name, string value, NumericalConstantType type)
        {
            Constant constant = new Constant(name, value);

            ConstantCollection collection = null;
            lock (_constants)
            {
                if (!_constants.TryGetValue(type, out collection))
                {
                    collection = new ConstantCollection();
                    _constants.Add(type, collection);
                }
            }

            collection.Add(constant);
        }

        /// <summary>
        /// Clears the entire collection.
        /// </summary>
        public void Clear()
        {
            Initialise();
        }

        /// <summary>
        /// Retrieves the value for a constant with the specified name and type.
        /// </summary>
        /// <typeparam name="T">
        /// The type of the constant to retrieve.
        /// </typeparam>
        /// <param name="name">
        /// The name of the constant to retrieve.
        /// </param>
        /// <returns>
        /// The value of the constant with the specified name and type.
        /// </returns>
        public TryResult<T> GetConstant<T>(string name)
        {
            NumericalConstantType type = NumericalConstantType.Unknown;
            if (!_numericalTypeMap.TryGetValue(typeof(T), out type))
            {
                throw new KeyNotFoundException();
            }

            ConstantCollection collection = null;
            if (!_constants.TryGetValue(type, out collection))
            {
                return new TryResult<T>(default(T), false);
            }

            Constant constant = null;
            if (!collection.TryGetValue(name, out constant) || constant == null)
            {
                return new TryResult<T>(default(T), false);
            }

            string stringValue = constant.ConvertedValue as string;
            if (stringValue != null)
            {
                if (_retrievingConstant.Contains(constant.Name))
                {
                    return new TryResult<T>(default(T), false);
                }

                _retrievingConstant.Add(constant.Name);
                TryResult<T> convertResult = stringValue.TryTo<T>(default(T), _converters);
                _retrievingConstant.Remove(constant.Name);
                if (!convertResult.Success)
                {
                    return new TryResult<T>(default(T), false);
                }

                constant.ConvertedValue = convertResult.Value;
                return new TryResult<T>(convertResult.Value, true);
            }

            return new TryResult<T>((T)constant.ConvertedValue, true);
        }

        /// <summary>
        /// Removes a constant from this collection.
        /// </summary>
        /// <param name="name">
        /// The name of the constant to remove.
        /// </param>
        /// <param name="type">
        /// The type of constant to remove.
        /// </param>
        public void Remove(string name, NumericalConstantType type)
        {
            ConstantCollection collection = null;
            if (!_constants.TryGetValue(type, out collection))
            {
                return;
            }

            collection.Remove(name);
        }

        private void Initialise()
        {
            _constants.Clear();
        }
        #endregion // Methods

        #region Classes
        private class ConstantCollection
        {
            #region Fields
            private Dictionary<string, Constant> _constants;
            private List<Constant> _duplicates;
            #endregion // Fields

            #region Constructor
            /// <summary>
            /// Initializes a new instance of the <see cref="ConstantCollection"/> class.
            /// </summary>
            public ConstantCollection()
            {
                _duplicates = new List<Constant>();
                _constants = new Dictionary<string, Constant>();
            }
            #endregion // Constructor

            #region Properties
            public IEnumerable<Constant> AllConstants
            {
                get
                {
                    foreach (Constant constant in _constants.Values)
                    {
                        yield return constant;
                    }

                    foreach (Constant constant in _duplicates)
                    {
                        yield return constant;
                    }
                }
            }

            public Constant this[string name]
            {
                get { return _constants[name]; }
            }
            #endregion // Properties

            #region Methods
            public void Add(Constant constant)
            {
                if (constant == null)
                {
                    return;
                }

                lock (_constants)
                {
                    if (_constants.ContainsKey(constant.Name))
                    {
                        if (!_duplicates.Contains(constant))
                        {
                            _duplicates.Add(constant);
                        }
                    }
                    else
                    {
                        _constants.Add(constant.Name, constant);
                    }
                }
            }

            public void Remove(string name)
            {
                _constants.Remove(name);
                _duplicates.RemoveAll(constant => (constant.Name == name));
            }

            public bool TryGetValue(string name, out Constant value)
            {
                value = null;
                if (name == null)
                {
                    return false;
                }

                return _constants.TryGetValue(name, out value);
            }
            #endregion // Methods
        } // NumericalConstants.ConstantCollection
        #endregion 
    } // LORVIVIO.Metadata.Model.Converters.NumericalConstants {Class}
} // LORVIVIO.Metadata.Model.Converters {Namespace}
