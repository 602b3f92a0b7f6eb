using System;
using System.Collections.Generic;
using System.Xml;
using LORVIVIO.Editor.Model;
using LORVIVIO.Metadata.Model.Helpers;

namespace LORVIVIO.Metadata.Model.Definitions
{
    /// <summary>
    /// The base of a definition (a structure or an enumeration): its data type, the dictionary
    /// that holds it and where it was loaded from.
    /// </summary>
    public abstract class DefinitionBase : ModelBase, IDefinition
    {
        #region Constants
        /// <summary>
        /// The name of the attribute that stores the file a definition was loaded from.
        /// </summary>
        protected const string XmlFileAttr = "__file";

        /// <summary>
        /// The name of the attribute that stores the line a definition starts on.
        /// </summary>
        protected const string XmlLineNumberAttr = "__line";

        /// <summary>
        /// The name of the attribute that stores the position on the line a definition starts at.
        /// </summary>
        protected const string XmlLinePositionAttr = "__pos";

        /// <summary>
        /// The name of the attribute that stores the data type of a definition.
        /// </summary>
        protected const string XmlTypeAttr = "type";
        #endregion Constants

        #region Fields
        /// <summary>
        /// The private field used for the <see cref="Dictionary"/> property.
        /// </summary>
        private IDefinitionDictionary _dictionary;

        /// <summary>
        /// The private field used for the <see cref="Filename"/> property.
        /// </summary>
        private string _filename;

        /// <summary>
        /// The private field used for the <see cref="LineNumber"/> property.
        /// </summary>
        private int _lineNumber;

        /// <summary>
        /// The private field used for the <see cref="LinePosition"/> property.
        /// </summary>
        private int _linePosition;

        /// <summary>
        /// The private field used for the <see cref="RawDataType"/> property.
        /// </summary>
        private string _rawDataType;
        #endregion Fields

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="DefinitionBase"/> class.
        /// </summary>
        protected DefinitionBase(IDefinitionDictionary dictionary)
        {
            _dictionary = dictionary;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DefinitionBase"/> class with the
        /// specified data type.
        /// </summary>
        protected DefinitionBase(string dataType, IDefinitionDictionary dictionary)
        {
            _dictionary = dictionary;
            _rawDataType = dataType;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DefinitionBase"/> class as a copy of
        /// another definition.
        /// </summary>
        protected DefinitionBase(DefinitionBase other, IDefinitionDictionary dictionary)
        {
            _dictionary = dictionary;
            _rawDataType = other._rawDataType;
            _filename = other._filename;
            _lineNumber = other._lineNumber;
            _linePosition = other._linePosition;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DefinitionBase"/> class, taking the
        /// file and line of the element the reader stands on.
        /// </summary>
        protected DefinitionBase(XmlReader reader, IDefinitionDictionary dictionary)
        {
            _dictionary = dictionary;
            FileLocation location = reader.GetFileLocation();
            _lineNumber = location.Line;
            _linePosition = location.Column;
            _filename = location.FullPath;
        }
        #endregion Constructors

        #region Properties
        /// <summary>
        /// Gets or sets the data type, without leading colons.
        /// </summary>
        public string DataType
        {
            get { return _rawDataType == null ? null : _rawDataType.TrimStart(':'); }
            set { SetRawDataType(value); }
        }

        /// <summary>
        /// Gets the dictionary that contains this definition.
        /// </summary>
        public IDefinitionDictionary Dictionary
        {
            get { return _dictionary; }
        }

        /// <summary>
        /// Gets or sets the name of the file that contains this definition.
        /// </summary>
        public string Filename
        {
            get { return _filename; }
            set { SetProperty(ref _filename, value); }
        }

        /// <summary>
        /// Gets or sets the line number this definition starts on.
        /// </summary>
        public int LineNumber
        {
            get { return _lineNumber; }
            set { SetProperty(ref _lineNumber, value); }
        }

        /// <summary>
        /// Gets or sets the line position this definition starts at.
        /// </summary>
        public int LinePosition
        {
            get { return _linePosition; }
            set { SetProperty(ref _linePosition, value); }
        }

        /// <summary>
        /// Gets the file location this definition was loaded from.
        /// </summary>
        public FileLocation Location
        {
            get { return new FileLocation(_lineNumber, _linePosition, _filename); }
        }

        /// <summary>
        /// Gets the namespace the type is defined in: the data type before its last '::'.
        /// </summary>
        public string Namespace
        {
            get
            {
                string dataType = DataType ?? String.Empty;
                int index = dataType.LastIndexOf("::", StringComparison.Ordinal);
                return index == -1 ? String.Empty : dataType.Substring(0, index);
            }
        }

        /// <summary>
        /// Gets the namespaces that enclose the type, outermost first.
        /// </summary>
        public IEnumerable<string> Namespaces
        {
            get { return Namespace.Split(new string[] { "::" }, StringSplitOptions.RemoveEmptyEntries); }
        }

        /// <summary>
        /// Gets the data type as it was given, leading colons included.
        /// </summary>
        public string RawDataType
        {
            get { return _rawDataType; }
        }

        /// <summary>
        /// Gets the scope of this definition (e.g. Demo::Physics, Demo); the same as its namespace.
        /// </summary>
        public string Scope
        {
            get { return Namespace; }
        }

        /// <summary>
        /// Gets the data type after its last '::'.
        /// </summary>
        public string ShortDataType
        {
            get
            {
                string dataType = DataType ?? String.Empty;
                int index = dataType.LastIndexOf("::", StringComparison.Ordinal);
                return index == -1 ? dataType : dataType.Substring(index + 2);
            }
        }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Determines whether this definition is equal to another.
        /// </summary>
        public virtual bool Equals(IDefinition other)
        {
            return Object.ReferenceEquals(this, other);
        }

        /// <summary>
        /// Determines whether this definition is equal to another model.
        /// </summary>
        public bool Equals(IModel other)
        {
            return Equals(other as IDefinition);
        }

        /// <summary>
        /// Determines whether the specified type names this definition.
        /// </summary>
        public bool IsReferencedBy(string type)
        {
            return type != null && String.Equals(DataType, type.TrimStart(':'));
        }

        /// <summary>
        /// Sets the data type as it was given.
        /// </summary>
        protected void SetRawDataType(string value)
        {
            SetProperty(ref _rawDataType, value, "RawDataType", "DataType");
        }
        #endregion Methods
    } // LORVIVIO.Metadata.Model.Definitions.DefinitionBase {Class}
} // LORVIVIO.Metadata.Model.Definitions {Namespace}
