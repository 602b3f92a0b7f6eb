using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Xml;
using LORVIVIO.Base.Extensions;
using LORVIVIO.Editor;
using LORVIVIO.Editor.Model;
using LORVIVIO.Metadata.Model.Definitions;


#pragma warning disable 67
namespace LORVIVIO.Metadata.Model.Definitions
{
    /// <summary>
    /// Describes an enumeration within the meta metadata; a meta element for storing a
    /// finite set of <see cref="EnumConstant"/> instances.
    /// </summary>
    [DebuggerDisplay("{Name,nq}\t[Enumeration]")]
    internal sealed class Enumeration : DefinitionBase, IEnumeration
    {
        #region Constants

        /// <summary>
        /// The value generator string for the Jenkins one-at-a-time hash.
        /// </summary>
        private const string ValueGeneratorHash = "hash";

        /// <summary>
        /// The value generator string for the Jenkins one-at-a-time unsigned 16 bit hash.
        /// </summary>
        private const string ValueGeneratorHash16 = "atHash16";

        /// <summary>
        /// The value generator string for the Jenkins one-at-a-time lowercase, unsigned 16
        /// bit hash.
        /// </summary>
        private const string ValueGeneratorHash16u = "atHash16U";

        /// <summary>
        /// The value generator string to generate incrementing values to be assigned to
        /// enumeration constants.
        /// </summary>
        private const string ValueGeneratorIncrement = "incr";

        /// <summary>
        /// The value generator string for a hash that can be specified literally in the
        /// xml data.
        /// </summary>
        private const string ValueGeneratorLiteralHash = "literalhash";

        /// <summary>
        /// <para>The name of the node within the xml file that represents a single
        /// enumeration constant within the enumeration.</para>
        /// <para>Not required when reading valid .pso.meta files, but without it we can't
        /// write valid .pso.meta files.</para>
        /// </summary>
        private const string XmlConstantNodeName = "enumval";

        /// <summary>
        /// The name of the attribute that indicates whether to generate code.
        /// </summary>
        private const string XmlGenerateAttr = "generate";

        /// <summary>
        /// The name of the attribute that controls how enum constants are sorted in the
        /// ui.
        /// </summary>
        private const string XmlSortAttr = "ui_sort";

        /// <summary>
        /// The name of the attribute that indicates how the constant values are generated.
        /// </summary>
        private const string XmlGeneratorAttr = "values";

        #endregion Constants

        #region Fields

        /// <summary>
        /// The private field used for the <see cref="CodeGeneration"/> property.
        /// </summary>
        private string _codeGeneration;

        /// <summary>
        /// The private reference to the enumeration constants that are defined in this
        /// enumeration.
        /// </summary>
        private ModelCollection<IEnumConstant> _enumConstants;

        /// <summary>
        /// The private reference to the read-only enumeration constants that are defined
        /// in this enumeration.
        /// </summary>
        private ReadOnlyModelCollection<IEnumConstant> _readOnlyEnumConstants;

        /// <summary>
        /// The private field used for the <see cref="SortMethod"/> property.
        /// </summary>
        private EnumerationSortMethod _sortMethod;

        /// <summary>
        /// The private reference to the collection of unrecognised attributes that where
        /// present in the member xml element when loading from xml.
        /// </summary>
        private HashSet<string> _unrecognisedAttributes;

        /// <summary>
        /// The private field used for the <see cref="ValueGenerator"/> property.
        /// </summary>
        private string _valueGenerator;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Enumeration"/> class.
        /// </summary>
        /// <param name="dictionary">
        /// The dictionary that the new instance will belong to.
        /// </param>
        public Enumeration(IDefinitionDictionary dictionary)
            : base(dictionary)
        {
            _sortMethod = EnumerationSortMethod.None;
            _enumConstants = new ModelCollection<IEnumConstant>(this);
            _readOnlyEnumConstants = _enumConstants.ToReadOnly<IEnumConstant>();
            _unrecognisedAttributes = new HashSet<string>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Enumeration"/> class.
        /// </summary>
        /// <param name="dataType">
        /// The datatype of this enumeration instance.
        /// </param>
        /// <param name="dictionary">
        /// The dictionary that the new instance will belong to.
        /// </param>
        public Enumeration(string dataType, IDefinitionDictionary dictionary)
            : base(dataType, dictionary)
        {
            _sortMethod = EnumerationSortMethod.None;
            _enumConstants = new ModelCollection<IEnumConstant>(this);
            _readOnlyEnumConstants = _enumConstants.ToReadOnly<IEnumConstant>();
            _unrecognisedAttributes = new HashSet<string>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Enumeration"/> class.
        /// </summary>
        /// <param name="other">
        /// The other definition instance to take values from.
        /// </param>
        /// <param name="dictionary">
        /// The dictionary that the new instance will belong to.
        /// </param>
        public Enumeration(Enumeration other, IDefinitionDictionary dictionary)
            : base(other, dictionary)
        {
            _enumConstants = new ModelCollection<IEnumConstant>(this);
            _readOnlyEnumConstants = _enumConstants.ToReadOnly<IEnumConstant>();
            _unrecognisedAttributes = new HashSet<string>();

            _valueGenerator = other._valueGenerator;
            _codeGeneration = other._codeGeneration;
            _sortMethod = other._sortMethod;

            foreach (IEnumConstant constant in other._enumConstants)
            {
                IEnumConstant newConstant = null;
                if (constant != null)
                {
                    newConstant = constant.Clone();
                }

                _enumConstants.Add(newConstant);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Enumeration"/> class using the
        /// specified <see cref="XmlReader"/> to initialise the new instance properties.
        /// </summary>
        /// <param name="reader">
        /// The <see cref="XmlReader"/> that contains the data to initialise the new
        /// instance with.
        /// </param>
        /// <param name="dictionary">
        /// The dictionary that the new instance will belong to.
        /// </param>
        public Enumeration(XmlReader reader, IDefinitionDictionary dictionary)
            : base(reader, dictionary)
        {
            _sortMethod = EnumerationSortMethod.None;
            _enumConstants = new ModelCollection<IEnumConstant>(this);
            _readOnlyEnumConstants = _enumConstants.ToReadOnly<IEnumConstant>();
            _unrecognisedAttributes = new HashSet<string>();
            Deserialise(reader);
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether to generate code for this enumeration.
        /// </summary>
        public string CodeGeneration
        {
            get
            {
                return _codeGeneration;
            }

            set
            {
                SetProperty(ref _codeGeneration, value);
            }
        }

        /// <summary>
        /// Gets the enumeration constants that are defined in this enumeration.
        /// </summary>
        public ReadOnlyModelCollection<IEnumConstant> EnumConstants
        {
            get
            {
                return _readOnlyEnumConstants;
            }
        }

        /// <summary>
        /// Gets or sets the method used to sort the enumeration constants within this
        /// enumeration.
        /// </summary>
        public EnumerationSortMethod SortMethod
        {
            get
            {
                return _sortMethod;
            }

            set
            {
                SetProperty(ref _sortMethod, value);
            }
        }

        /// <summary>
        /// Gets or sets the method to use to generate the values for each constant within
        /// this enumeration.
        /// </summary>
        public EnumValueGenerator ValueGenerator
        {
            get { return GetGeneratorFromString(_valueGenerator); }
            set
            {
                SetProperty(ref _valueGenerator, GetStringFromGenerator(value));
            }
        }

        #endregion Properties

        #region Indexers

        /// <summary>
        /// Gets the child enum constant instance at the specified index.
        /// </summary>
        /// <param name="index">
        /// The zero-based index of the element to get.
        /// </param>
        /// <returns>
        /// The enum constant instance at the specified index if found; otherwise, null.
        /// </returns>
        public IEnumConstant this[int index]
        {
            get
            {
                if (_enumConstants == null)
                {
                    return null;
                }

                return _enumConstants[index];
            }
        }

        /// <summary>
        /// Gets the child enum constant instance with the specified name.
        /// </summary>
        /// <param name="name">
        /// The name of the enum constant to look for.
        /// </param>
        /// <returns>
        /// The enum constant instance with the specified name if found; otherwise, null.
        /// </returns>
        public IEnumConstant this[string name]
        {
            get
            {
                foreach (IEnumConstant item in _enumConstants)
                {
                    if (String.Equals(item.Name, name))
                    {
                        return item;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the child enum constant instance with the specified value.
        /// </summary>
        /// <param name="value">
        /// The value of the enum constant to look for.
        /// </param>
        /// <returns>
        /// The enum constant instance with the specified value if found; otherwise, null.
        /// </returns>
        public IEnumConstant this[long value]
        {
            get
            {
                foreach (IEnumConstant constant in _enumConstants)
                {
                    if (Object.Equals(constant.Value, value))
                    {
                        return constant;
                    }
                }

                return null;
            }
        }

        #endregion Indexers

        #region Methods

        /// <summary>
        /// Create a deep clone of this instance.
        /// </summary>
        /// <returns>
        /// A deep clone of this class.
        /// </returns>
        public Enumeration Clone()
        {
            return new Enumeration(this, Dictionary);
        }

        /// <summary>
        /// Creates a new object that is a deep copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a deep copy of this instance.
        /// </returns>
        public override object DeepClone()
        {
            return Clone();
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same
        /// type.
        /// </summary>
        /// <param name="other">
        /// An object to compare with this object.
        /// </param>
        /// <returns>
        /// True if the current object is equal to the <paramref name="other"/> parameter;
        /// otherwise, false.
        /// </returns>
        public bool Equals(Enumeration other)
        {
            if (other == null)
            {
                return false;
            }

            if (!String.Equals(RawDataType, other.DataType, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same
        /// type.
        /// </summary>
        /// <param name="other">
        /// An object to compare with this object.
        /// </param>
        /// <returns>
        /// True if the current object is equal to the <paramref name="other"/> parameter;
        /// otherwise, false.
        /// </returns>
        public bool Equals(IEnumeration other)
        {
            return Equals(other as Enumeration);
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same
        /// type.
        /// </summary>
        /// <param name="other">
        /// An object to compare with this object.
        /// </param>
        /// <returns>
        /// True if the current object is equal to the <paramref name="other"/> parameter;
        /// otherwise, false.
        /// </returns>
        public override bool Equals(IDefinition other)
        {
            return Equals(other as Enumeration);
        }

        /// <summary>
        /// Gets the index of the constant with the specified name.
        /// </summary>
        /// <param name="name">
        /// The name of the enum constant to look for.
        /// </param>
        /// <returns>
        /// The index of the constant with the name specified if found; otherwise, -1.
        /// </returns>
        public int GetIndexOf(string name)
        {
            if (_enumConstants == null)
            {
                return -1;
            }

            for (int i = 0; i < _enumConstants.Count; i++)
            {
                IEnumConstant child = _enumConstants[i];
                if (child == null)
                {
                    continue;
                }

                if (String.Equals(child.Name, name))
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Creates a deep copy of this object instance.
        /// </summary>
        /// <returns>
        /// A deep copy of this instance.
        /// </returns>
        IEnumeration IEnumeration.Clone()
        {
            return Clone();
        }

        /// <summary>
        /// Writes the element that represents this instance to the specified
        /// <see cref="XmlWriter"/>.
        /// </summary>
        /// <param name="writer">
        /// The <see cref="XmlWriter"/> that will represent the <see cref="Enumeration"/>
        /// instance.
        /// </param>
        /// <param name="saveFileInfo">
        /// A value indicating whether to also save the file and line information.
        /// </param>
        public void Serialise(XmlWriter writer, bool saveFileInfo)
        {
            if (writer == null)
            {
                throw new SmartArgumentNullException(() => writer);
            }

            if (RawDataType != null)
            {
                writer.WriteAttributeString(XmlTypeAttr, RawDataType);
            }

            if (_codeGeneration != null)
            {
                writer.WriteAttributeString(XmlGenerateAttr, _codeGeneration);
            }

            if (_valueGenerator != null)
            {
                writer.WriteAttributeString(XmlGeneratorAttr, _valueGenerator);
            }

            if (_sortMethod != EnumerationSortMethod.None)
            {
                writer.WriteAttributeString(XmlSortAttr, _sortMethod.ToString());
            }

            if (saveFileInfo)
            {
                writer.WriteAttributeString(XmlFileAttr, Filename);
                writer.WriteAttributeString(XmlLineNumberAttr, LineNumber.ToString());
                writer.WriteAttributeString(XmlLinePositionAttr, LinePosition.ToString());
            }

            if (_enumConstants != null)
            {
                foreach (IEnumConstant item in _enumConstants)
                {
                    writer.WriteStartElement(XmlConstantNodeName);
                    item.Serialise(writer);
                    writer.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Determines whether the specified model is valid.
        /// </summary>
        /// <param name="recursive">
        /// True if a recursive validation should occur over the entire hierarchy below
        /// this instance; otherwise, false to just validate this instance.
        /// </param>
        /// <returns>
        /// An object representing the result of the validation.
        /// </returns>
        public override ValidationResult Validate(bool recursive)
        {
            ValidationResult results = new ValidationResult();
            foreach (string attribute in _unrecognisedAttributes)
            {
                string message = Resources.StringTable.UnrecognisedEnumerationAttribute;
                message = message.FormatCurrent(attribute);
                results.AddWarning(message, Location);
            }

            if (RawDataType == null)
            {
                results.AddError(Resources.StringTable.MissingTypeAttributeError, Location);
            }
            else if (String.IsNullOrWhiteSpace(RawDataType))
            {
                results.AddError(Resources.StringTable.EmptyTypeAttributeError, Location);
            }

            if (ValueGenerator == EnumValueGenerator.Unrecognised)
            {
                string message = Resources.StringTable.UnrecognisedValueGeneratorWarning;
                message = message.FormatCurrent(DataType, _valueGenerator);
                results.AddError(message, Location);
            }

            if (_codeGeneration != null && _codeGeneration != "bitset")
            {
                string message = Resources.StringTable.UnrecognisedCodeGenerationWarning;
                message = message.FormatCurrent(DataType, _codeGeneration);
                results.AddError(message, Location);
            }

            HashSet<string> names = new HashSet<string>();
            foreach (IEnumConstant child in _enumConstants)
            {
                if (child == null)
                {
                    continue;
                }

                string name = child.Name;

                if (name == null)
                {
                    continue;
                }

                if (!names.Contains(name))
                {
                    names.Add(name);
                }
                else
                {
                    string message = Resources.StringTable.DuplicateConstantNameError;
                    message = message.FormatCurrent(DataType, name);
                    results.AddError(message, child.Location);
                }
            }

            if (!recursive)
            {
                return results;
            }

            foreach (IEnumConstant child in _enumConstants)
            {
                results.AddChildResults(child.Validate(true));
            }

            return results;
        }

        /// <summary>
        /// Parse the xml element using the specified <see cref="XmlReader"/> to initialise
        /// this instance properties.
        /// </summary>
        /// <param name="reader">
        /// The <see cref="XmlReader"/> used to read the xml element.
        /// </param>
        private void Deserialise(XmlReader reader)
        {
            bool isEmpty = reader.IsEmptyElement;
            for (int i = 0; i < reader.AttributeCount; i++)
            {
                reader.MoveToAttribute(i);
                string name = reader.LocalName;
                string value = reader.Value;

                if (String.Equals(name, XmlTypeAttr))
                {
                    SetRawDataType(value);
                    continue;
                }

                if (String.Equals(name, XmlGenerateAttr))
                {
                    _codeGeneration = value;
                    continue;
                }

                if (String.Equals(name, XmlGeneratorAttr))
                {
                    _valueGenerator = value;
                    continue;
                }

                if (String.Equals(name, XmlSortAttr))
                {
                    if (!Enum.TryParse(value, out _sortMethod))
                    {
                        _sortMethod = EnumerationSortMethod.None;
                    }

                    continue;
                }

                _unrecognisedAttributes.Add(name);
            }

            if (isEmpty)
            {
                reader.Skip();
                return;
            }

            reader.ReadStartElement();
            while (reader.MoveToElementOrComment())
            {
                if (reader.NodeType == XmlNodeType.Comment)
                {
                    reader.Skip();
                }
                else if (String.Equals(reader.Name, XmlConstantNodeName))
                {
                    IEnumConstant newChild = new EnumConstant(reader, this);
                    if (newChild == null)
                    {
                        reader.Skip();
                    }
                    else
                    {
                        _enumConstants.Add(newChild);
                    }
                }
                else
                {
                    reader.Skip();
                }
            }

            if (reader.NodeType == XmlNodeType.EndElement)
            {
                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// Gets the enum value generator from a string.
        /// </summary>
        /// <param name="generator">
        /// The generator string.
        /// </param>
        /// <returns>The enum value generator.</returns>
        private EnumValueGenerator GetGeneratorFromString(string generator)
        {
            if (generator == null)
            {
                return EnumValueGenerator.Increment;
            }

            if (String.Equals(generator, ValueGeneratorHash))
            {
                return EnumValueGenerator.Hash;
            }

            if (String.Equals(generator, ValueGeneratorLiteralHash))
            {
                return EnumValueGenerator.LiteralHash;
            }

            if (String.Equals(generator, ValueGeneratorHash16))
            {
                return EnumValueGenerator.Hash16;
            }

            if (String.Equals(generator, ValueGeneratorHash16u))
            {
                return EnumValueGenerator.Hash16u;
            }

            if (String.Equals(generator, ValueGeneratorIncrement))
            {
                return EnumValueGenerator.Increment;
            }

            return EnumValueGenerator.Unrecognised;
        }

        /// <summary>
        /// Gets the string for the specified enum value generator.
        /// </summary>
        /// <param name="generator">
        /// The generator enum.
        /// </param>
        /// <returns>The generator string.</returns>
        private string GetStringFromGenerator(EnumValueGenerator generator)
        {
            switch (generator)
            {
                case EnumValueGenerator.Hash:
                    return ValueGeneratorHash;

                case EnumValueGenerator.LiteralHash:
                    return ValueGeneratorLiteralHash;

                case EnumValueGenerator.Hash16:
                    return ValueGeneratorHash16;

                case EnumValueGenerator.Hash16u:
                    return ValueGeneratorHash16u;

                case EnumValueGenerator.Increment:
                    return ValueGeneratorIncrement;

                case EnumValueGenerator.Unrecognised:
                default:
                    return null;
            }
        }

        #endregion Methods
    } // LORVIVIO.Metadata.Model.Definitions.Enumeration {Class}
}
