using System;
using System.Xml;
using LORVIVIO.Base.Extensions;
using LORVIVIO.Base.Logging;
using LORVIVIO.Editor.Model;
using LORVIVIO.Metadata.Model.Helpers;
using LORVIVIO.Metadata.Model.Resources;
using LORVIVIO.Metadata.Model.Tunables;

namespace LORVIVIO.Metadata.Model.Definitions.Members
{
    /// <summary>
    /// The base of every structure member: its name, the structure that holds it and where it
    /// was defined.
    /// </summary>
    public abstract class MemberBase : ModelBase, IMember
    {
        #region Constants
        /// <summary>
        /// The name of the attribute that stores the member's name.
        /// </summary>
        private const string XmlNameAttr = "name";

        /// <summary>
        /// The element name of a member that has no name, such as an array's item.
        /// </summary>
        private const string ItemMetadataName = "Item";
        #endregion Constants

        #region Fields
        /// <summary>
        /// The private field used for the <see cref="Location"/> property.
        /// </summary>
        private FileLocation _location;

        /// <summary>
        /// The private field used for the <see cref="Name"/> property.
        /// </summary>
        private string _name;

        /// <summary>
        /// The private field used for the <see cref="Structure"/> property.
        /// </summary>
        private IStructure _structure;
        #endregion Fields

        #region Constructors
        /// <summary>
        /// Initialises a new instance of the <see cref="MemberBase"/> class.
        /// </summary>
        protected MemberBase(IStructure structure)
        {
            _structure = structure;
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="MemberBase"/> class as a copy of another
        /// member.
        /// </summary>
        protected MemberBase(MemberBase other, IStructure structure)
        {
            _structure = structure;
            _name = other._name;
            _location = other._location;
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="MemberBase"/> class from the attributes
        /// of the element the reader stands on; the reader isn't moved.
        /// </summary>
        protected MemberBase(XmlReader reader, IStructure structure)
        {
            _structure = structure;
            _name = reader.GetAttribute(XmlNameAttr);
            _location = reader.GetFileLocation();
        }
        #endregion Constructors

        #region Properties
        /// <summary>
        /// Gets a value indicating whether a tunable can be made from this member.
        /// </summary>
        public virtual bool CanBeInstanced
        {
            get { return true; }
        }

        /// <summary>
        /// Gets the dictionary that holds this member's structure.
        /// </summary>
        public IDefinitionDictionary Dictionary
        {
            get { return _structure == null ? null : _structure.Dictionary; }
        }

        /// <summary>
        /// Gets the place in a file this member was defined at.
        /// </summary>
        public FileLocation Location
        {
            get { return _location; }
        }

        /// <summary>
        /// Gets the name of the element that holds this member's value: its name, or Item for
        /// a member without one.
        /// </summary>
        public string MetadataName
        {
            get { return _name ?? ItemMetadataName; }
        }

        /// <summary>
        /// Gets or sets the name of this member.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value, "Name", "MetadataName"); }
        }

        /// <summary>
        /// Gets the structure this member is defined in.
        /// </summary>
        public override IModel Parent
        {
            get { return _structure; }
        }

        /// <summary>
        /// Gets the structure this member is defined in.
        /// </summary>
        public IStructure Structure
        {
            get { return _structure; }
        }

        /// <summary>
        /// Gets the name of the member type.
        /// </summary>
        public abstract string TypeName { get; }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Returns a new tunable for this member with its default value; null for a member
        /// that has no tunable.
        /// </summary>
        public virtual ITunable CreateTunable(ITunableParent parent)
        {
            return null;
        }

        /// <summary>
        /// Returns a new tunable for this member read from the reader; null for a member that
        /// has no tunable.
        /// </summary>
        public virtual ITunable CreateTunable(XmlReader reader, ITunableParent parent, ILog log)
        {
            return null;
        }

        /// <summary>
        /// Determines whether the specified member is equal to this member.
        /// </summary>
        public abstract bool Equals(IMember other);

        /// <summary>
        /// Writes this member's attributes to the specified writer.
        /// </summary>
        public virtual void Serialise(XmlWriter writer)
        {
            SerialiseBaseAttributes(writer);
        }

        /// <summary>
        /// Writes the attributes that every member has.
        /// </summary>
        protected void SerialiseBaseAttributes(XmlWriter writer)
        {
            if (_name != null)
            {
                writer.WriteAttributeString(XmlNameAttr, _name);
            }
        }

        /// <summary>
        /// Validates the properties that every member has.
        /// </summary>
        protected void ValidateBaseProperties(ValidationResult result)
        {
            if (_name != null && String.IsNullOrWhiteSpace(_name))
            {
                result.AddError(StringTable.EmptyMemberNameError, Location);
            }
        }
        #endregion Methods
    } // LORVIVIO.Metadata.Model.Definitions.Members.MemberBase {Class}
} // LORVIVIO.Metadata.Model.Definitions.Members {Namespace}
