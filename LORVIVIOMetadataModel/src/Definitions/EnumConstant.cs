using System;
using System.Linq;
using System.Text;
using System.Xml;
using LORVIVIO.Base;
using LORVIVIO.Editor;
using LORVIVIO.Editor.Model;
using LORVIVIO.Metadata.Model.Helpers;
using LORVIVIO.Metadata.Model.Resources;

namespace LORVIVIO.Metadata.Model.Definitions
{
    /// <summary>
    /// Describes one named constant of an enumeration. Its value is given by its value
    /// attribute, or else made by its enumeration's value generator.
    /// </summary>
    public sealed class EnumConstant : ModelBase, IEnumConstant
    {
        #region Constants
        /// <summary>
        /// The name of the attribute that stores the name of the constant.
        /// </summary>
        private const string XmlNameAttr = "name";

        /// <summary>
        /// The name of the attribute that stores the value of the constant.
        /// </summary>
        private const string XmlValueAttr = "value";
        #endregion Constants

        #region Fields
        private FileLocation _location;
        private string _name;
        private string _rawValue;
        private bool _resolved;
        private long _value;
        #endregion Fields

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="EnumConstant"/> class from the enumval
        /// element the reader stands on, and moves the reader past it.
        /// </summary>
        /// <param name="reader">
        /// The reader that stands on the enumval element.
        /// </param>
        /// <param name="enumeration">
        /// The enumeration the constant belongs to, before the constant is added to it.
        /// </param>
        public EnumConstant(XmlReader reader, IEnumeration enumeration)
        {
            _location = reader.GetFileLocation();
            _name = reader.GetAttribute(XmlNameAttr);
            _rawValue = reader.GetAttribute(XmlValueAttr);
            reader.Skip();

            TryResult<long> result = new TryResult<long>(0, false);
            if (_rawValue != null)
            {
                result = enumeration.Dictionary.TryTo<long>(_rawValue, 0);
            }
            else if (_name != null)
            {
                result = GenerateValue(enumeration);
            }

            _value = result.Value;
            _resolved = result.Success;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EnumConstant"/> class as a copy of
        /// another constant.
        /// </summary>
        private EnumConstant(EnumConstant other)
        {
            _location = other._location;
            _name = other._name;
            _rawValue = other._rawValue;
            _resolved = other._resolved;
            _value = other._value;
        }
        #endregion Constructors

        #region Properties
        /// <summary>
        /// Gets the file location this constant was loaded from.
        /// </summary>
        public FileLocation Location
        {
            get { return _location; }
        }

        /// <summary>
        /// Gets the name of the constant.
        /// </summary>
        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Gets the value of the constant.
        /// </summary>
        public long Value
        {
            get { return _value; }
        }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Creates a copy of this constant.
        /// </summary>
        public IEnumConstant Clone()
        {
            return new EnumConstant(this);
        }

        /// <summary>
        /// Creates a copy of this constant.
        /// </summary>
        public override object DeepClone()
        {
            return Clone();
        }

        /// <summary>
        /// Writes the name and the value of this constant to the specified writer.
        /// </summary>
        public void Serialise(XmlWriter writer)
        {
            if (writer == null)
            {
                throw new SmartArgumentNullException(() => writer);
            }

            writer.WriteAttributeString(XmlNameAttr, _name);
            if (_rawValue != null)
            {
                writer.WriteAttributeString(XmlValueAttr, _rawValue);
            }
        }

        /// <summary>
        /// Validates this constant: it needs a name and a value that could be resolved.
        /// </summary>
        public override ValidationResult Validate(bool recursive)
        {
            ValidationResult results = new ValidationResult();
            if (_name == null)
            {
                results.AddError(StringTable.MissingEnumConstantNameError, _location);
            }
            else if (String.IsNullOrWhiteSpace(_name))
            {
                results.AddError(StringTable.EmptyEnumConstantNameError, _location);
            }
            else if (!_resolved)
            {
                results.AddError(StringTable.EnumConstantValueParseError, _location);
            }

            return results;
        }

        /// <summary>
        /// Computes the Jenkins one-at-a-time hash of the text.
        /// </summary>
        private static uint OneAtATimeHash(string text)
        {
            uint hash = 0;
            foreach (byte character in Encoding.UTF8.GetBytes(text))
            {
                hash += character;
                hash += hash << 10;
                hash ^= hash >> 6;
            }

            hash += hash << 3;
            hash ^= hash >> 11;
            hash += hash << 15;
            return hash;
        }

        /// <summary>
        /// Makes the value of a constant without a value attribute with the enumeration's
        /// value generator.
        /// </summary>
        private TryResult<long> GenerateValue(IEnumeration enumeration)
        {
            switch (enumeration.ValueGenerator)
            {
                case EnumValueGenerator.Increment:
                    IEnumConstant previous = enumeration.EnumConstants.LastOrDefault();
                    return new TryResult<long>(previous == null ? 0 : previous.Value + 1, true);
                case EnumValueGenerator.Hash:
                    return new TryResult<long>(OneAtATimeHash(_name), true);
                case EnumValueGenerator.Hash16:
                    return new TryResult<long>(OneAtATimeHash(_name) & 0xFFFF, true);
                case EnumValueGenerator.Hash16u:
                    return new TryResult<long>(OneAtATimeHash(_name.ToLowerInvariant()) & 0xFFFF, true);
                default:
                    return new TryResult<long>(0, false);
            }
        }
        #endregion Methods
    } // LORVIVIO.Metadata.Model.Definitions.EnumConstant {Class}
} // LORVIVIO.Metadata.Model.Definitions {Namespace}
