using System;
using System.Xml;
using LORVIVIO.Base.Extensions;
using LORVIVIO.Editor;
using LORVIVIO.Editor.Model;
using LORVIVIO.Metadata.Model.Helpers;
using LORVIVIO.Metadata.Model.Resources;

namespace LORVIVIO.Metadata.Model.Definitions
{
    /// <summary>
    /// Describes a named constant within the metadata, usable in the values of attributes.
    /// </summary>
    public sealed class Constant : ModelBase, IConstant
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
        private IDefinitionDictionary _dictionary;
        private string _filename;
        private int _lineNumber;
        private int _linePosition;
        private string _name;
        private string _value;
        #endregion Fields

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="Constant"/> class.
        /// </summary>
        public Constant(string name, string value, IDefinitionDictionary dictionary)
        {
            _name = name;
            _value = value;
            _dictionary = dictionary;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Constant"/> class from the const
        /// element the reader stands on, and moves the reader past it.
        /// </summary>
        public Constant(XmlReader reader, IDefinitionDictionary dictionary)
        {
            _dictionary = dictionary;
            FileLocation location = reader.GetFileLocation();
            _lineNumber = location.Line;
            _linePosition = location.Column;
            _filename = location.FullPath;
            _name = reader.GetAttribute(XmlNameAttr);
            _value = reader.GetAttribute(XmlValueAttr);
            reader.Skip();
        }
        #endregion Constructors

        #region Properties
        /// <summary>
        /// Gets the dictionary that contains this constant.
        /// </summary>
        public IDefinitionDictionary Dictionary
        {
            get { return _dictionary; }
        }

        /// <summary>
        /// Gets or sets the name of the file that contains this constant.
        /// </summary>
        public string Filename
        {
            get { return _filename; }
            set { SetProperty(ref _filename, value); }
        }

        /// <summary>
        /// Gets or sets the line number this constant is defined on.
        /// </summary>
        public int LineNumber
        {
            get { return _lineNumber; }
            set { SetProperty(ref _lineNumber, value); }
        }

        /// <summary>
        /// Gets or sets the line position this constant is defined at.
        /// </summary>
        public int LinePosition
        {
            get { return _linePosition; }
            set { SetProperty(ref _linePosition, value); }
        }

        /// <summary>
        /// Gets the file location this constant was loaded from.
        /// </summary>
        public FileLocation Location
        {
            get { return new FileLocation(_lineNumber, _linePosition, _filename); }
        }

        /// <summary>
        /// Gets or sets the name of the constant.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }

        /// <summary>
        /// Gets or sets the value of the constant.
        /// </summary>
        public string Value
        {
            get { return _value; }
            set { SetProperty(ref _value, value); }
        }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Creates a copy of this constant.
        /// </summary>
        public IConstant Clone()
        {
            return (IConstant)DeepClone();
        }

        /// <summary>
        /// Determines whether the specified constant is this one.
        /// </summary>
        public bool Equals(IConstant other)
        {
            return Object.ReferenceEquals(this, other);
        }

        /// <summary>
        /// Determines whether the specified model is this one.
        /// </summary>
        public bool Equals(IModel other)
        {
            return Object.ReferenceEquals(this, other);
        }

        /// <summary>
        /// Writes the attributes of this constant to the specified writer.
        /// </summary>
        public void Serialise(XmlWriter writer, bool saveFileInfo)
        {
            if (writer == null)
            {
                throw new SmartArgumentNullException(() => writer);
            }

            writer.WriteAttributeString(XmlNameAttr, _name);
            writer.WriteAttributeString(XmlValueAttr, _value);
        }

        /// <summary>
        /// Validates this constant: it needs a name and a value that converts to a number.
        /// </summary>
        public override ValidationResult Validate(bool recursive)
        {
            ValidationResult results = new ValidationResult();
            if (String.IsNullOrWhiteSpace(_name))
            {
                string message = StringTable.MissingRequiredAttributeError.FormatCurrent(XmlNameAttr, "const");
                results.AddError(message, Location);
            }

            if (!_dictionary.Validate<double>(_value, false))
            {
                results.AddError(StringTable.FormatAttributeWarning, Location);
            }

            return results;
        }
        #endregion Methods
    } // LORVIVIO.Metadata.Model.Definitions.Constant {Class}
} // LORVIVIO.Metadata.Model.Definitions {Namespace}
