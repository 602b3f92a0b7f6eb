using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using LORVIVIO.Base.Extensions;
using LORVIVIO.Base.Logging;
using LORVIVIO.Editor.Model;
using LORVIVIO.Metadata.Model.Definitions.Members;
using LORVIVIO.Metadata.Model.Resources;

namespace LORVIVIO.Metadata.Model.Definitions
{
    /// <summary>
    /// Describes a structure within the metadata; a data type made of an ordered set of
    /// members, one per child element of its structdef.
    /// </summary>
    public sealed class Structure : DefinitionBase, IStructure
    {
        #region Fields
        /// <summary>
        /// The members of this structure in the order they are defined.
        /// </summary>
        private ModelCollection<IMember> _members;

        /// <summary>
        /// The names of the attributes that weren't recognised when loading from xml.
        /// </summary>
        private HashSet<string> _unrecognisedAttributes;
        #endregion Fields

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="Structure"/> class.
        /// </summary>
        /// <param name="dataType">
        /// The data type of this structure.
        /// </param>
        /// <param name="dictionary">
        /// The dictionary that the new instance will belong to.
        /// </param>
        public Structure(string dataType, IDefinitionDictionary dictionary)
            : base(dataType, dictionary)
        {
            _members = new ModelCollection<IMember>(this);
            _unrecognisedAttributes = new HashSet<string>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Structure"/> class from the structdef
        /// element the reader stands on, and moves the reader past it.
        /// </summary>
        /// <param name="reader">
        /// The reader that contains the structdef element.
        /// </param>
        /// <param name="dictionary">
        /// The dictionary that the new instance will belong to.
        /// </param>
        public Structure(XmlReader reader, IDefinitionDictionary dictionary)
            : base(reader, dictionary)
        {
            _members = new ModelCollection<IMember>(this);
            _unrecognisedAttributes = new HashSet<string>();
            Deserialise(reader);
        }
        #endregion Constructors

        #region Properties
        /// <summary>
        /// Gets the name of the root element of a metadata file of this structure.
        /// </summary>
        public string MetadataName
        {
            get { return DataType == null ? null : DataType.Replace("::", "__"); }
        }

        /// <summary>
        /// Gets the name of this structure; its data type.
        /// </summary>
        public string Name
        {
            get { return DataType; }
        }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Creates the member for the element the reader stands on, by the element's name, and
        /// moves the reader past the element; an unknown element name gives an
        /// <see cref="UnknownMember"/>.
        /// </summary>
        /// <param name="reader">
        /// The reader that stands on a member element.
        /// </param>
        /// <param name="structure">
        /// The structure the member is defined in.
        /// </param>
        /// <returns>
        /// The new member.
        /// </returns>
        internal static IMember CreateMember(XmlReader reader, IStructure structure)
        {
            switch (reader.Name)
            {
                case "bool": return new BoolMember(reader, structure);
                case "BoolV": return new BoolVMember(reader, structure);
                case "BoolVector": return new BoolVectorMember(reader, structure);
                case "char": return new CharMember(reader, structure);
                case "short": return new ShortMember(reader, structure);
                case "s16": return new Signed16Member(reader, structure);
                case "s32": return new Signed32Member(reader, structure);
                case "s64": return new Signed64Member(reader, structure);
                case "u8": return new Unsigned8Member(reader, structure);
                case "u16": return new Unsigned16Member(reader, structure);
                case "u32": return new Unsigned32Member(reader, structure);
                case "u64": return new Unsigned64Member(reader, structure);
                case "ptrdiff_t": return new PtrDiffMember(reader, structure);
                case "double": return new DoubleMember(reader, structure);
                case "scalarv": return new ScalarVMember(reader, structure);
                case "Color32": return new ColourMember(reader, structure);
                case "enum": return new EnumMember(reader, structure);
                case "bitset": return new BitsetMember(reader, structure);
                case "Vector2": return new Vector2Member(reader, structure);
                case "Vector3": return new Vector3Member(reader, structure);
                case "Vector4": return new Vector4Member(reader, structure);
                case "Vec2V": return new Vec2VMember(reader, structure);
                case "Vec3V": return new Vec3VMember(reader, structure);
                case "Vec4V": return new Vec4VMember(reader, structure);
                case "Matrix34": return new Matrix34Member(reader, structure);
                case "Matrix44": return new Matrix44Member(reader, structure);
                case "Mat34V": return new Mat34VMember(reader, structure);
                case "Mat44V": return new Mat44VMember(reader, structure);
                case "string": return new StringMember(reader, structure);
                case "struct": return new StructMember(reader, structure);
                case "array": return new ArrayMember(reader, structure);
                case "map": return new MapMember(reader, structure);
                case "pointer": return new PointerMember(reader, structure);
                case "pad": return new PadMember(reader, structure);
                default: return new UnknownMember(reader, structure);
            }
        }

        /// <summary>
        /// Gets each member that can be instanced under its metadata name, with its position.
        /// </summary>
        public MemberInfo GetMemberInformation()
        {
            MemberInfo information = new MemberInfo();
            for (int i = 0; i < _members.Count; i++)
            {
                IMember member = _members[i];
                if (member.CanBeInstanced && !information.ContainsKey(member.MetadataName))
                {
                    information.Add(member.MetadataName, new MemberOrderInfo(member, information.Count));
                }
            }

            return information;
        }

        /// <summary>
        /// Determines whether tunables can be made from this structure: true when it has no
        /// validation errors, each of which is logged as a warning.
        /// </summary>
        public bool IsValidForInstancing(ILog log)
        {
            IList<IValidationError> errors = Validate(true).GetErrorsIncludingChildren();
            foreach (IValidationError error in errors)
            {
                log.Warning(error.Message);
            }

            return errors.Count == 0;
        }

        /// <summary>
        /// Validates this structure: its type, its members' names and, when recursive, its
        /// members.
        /// </summary>
        public override ValidationResult Validate(bool recursive)
        {
            ValidationResult results = new ValidationResult();
            foreach (string attribute in _unrecognisedAttributes)
            {
                results.AddWarning(StringTable.UnrecognisedStructureAttribute, Location);
            }

            if (RawDataType == null)
            {
                results.AddError(StringTable.MissingTypeAttributeError, Location);
            }
            else if (String.IsNullOrWhiteSpace(RawDataType))
            {
                results.AddError(StringTable.EmptyTypeAttributeError, Location);
            }

            HashSet<string> names = new HashSet<string>();
            foreach (IMember member in _members)
            {
                MemberBase memberBase = member as MemberBase;
                if (member.Name == null && member.CanBeInstanced)
                {
                    results.AddError(StringTable.MissingMemberNameError, memberBase.Location);
                }
                else if (member.Name != null && !names.Add(member.Name))
                {
                    string message = StringTable.DuplicateMemberNameError.FormatCurrent(member.Name);
                    results.AddError(message, memberBase.Location);
                }

                if (recursive)
                {
                    results.AddChildResults(member.Validate(true));
                }
            }

            return results;
        }

        /// <summary>
        /// Reads the attributes and the member elements of the structdef element.
        /// </summary>
        /// <param name="reader">
        /// The reader that stands on the structdef element.
        /// </param>
        private void Deserialise(XmlReader reader)
        {
            bool isEmpty = reader.IsEmptyElement;
            for (int i = 0; i < reader.AttributeCount; i++)
            {
                reader.MoveToAttribute(i);
                if (String.Equals(reader.LocalName, XmlTypeAttr))
                {
                    SetRawDataType(reader.Value);
                }
                else
                {
                    _unrecognisedAttributes.Add(reader.LocalName);
                }
            }

            reader.MoveToElement();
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
                else
                {
                    _members.Add(CreateMember(reader, this));
                }
            }

            if (reader.NodeType == XmlNodeType.EndElement)
            {
                reader.ReadEndElement();
            }
        }
        #endregion Methods
    } // LORVIVIO.Metadata.Model.Definitions.Structure {Class}
} // LORVIVIO.Metadata.Model.Definitions {Namespace}
