using System;
using System.Xml;
using LORVIVIO.Base.Logging;
using LORVIVIO.Metadata.Model.Tunables;

namespace LORVIVIO.Metadata.Model.Definitions.Members
{
    /// <summary>
    /// Represents a structure member that holds one constant of an enumeration.
    /// </summary>
    public class EnumMember : MemberBase, IEquatable<EnumMember>
    {
        #region Fields
        private const String XmlInitialAttr = "init";
        private const String XmlTypeAttr = "type";
        private String _initialValue;
        private String _type;
        #endregion // Fields

        #region Constructors
        /// <summary>
        /// Initialises a new instance of the <see cref="EnumMember"/> class.
        /// </summary>
        /// <param name="structure">
        /// The structure definition instance this member is being defined for.
        /// </param>
        public EnumMember(IStructure structure)
            : base(structure)
        {
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="EnumMember"/> class as a copy of
        /// the specified member.
        /// </summary>
        /// <param name="other">
        /// The member to copy.
        /// </param>
        /// <param name="structure">
        /// The structure definition instance this member is being defined for.
        /// </param>
        public EnumMember(EnumMember other, IStructure structure)
            : base(other, structure)
        {
            this._initialValue = other._initialValue;
            this._type = other._type;
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="EnumMember"/> class using the
        /// specified <see cref="XmlReader"/>.
        /// </summary>
        /// <param name="reader">
        /// The <see cref="XmlReader"/> that contains the data for this instance.
        /// </param>
        /// <param name="structure">
        /// The structure definition instance this member is being defined for.
        /// </param>
        public EnumMember(XmlReader reader, IStructure structure)
            : base(reader, structure)
        {
            this.Deserialise(reader);
        }
        #endregion // Constructors

        #region Properties
        /// <summary>
        /// Gets or sets the initial value of this member if no data has been specified: the
        /// constant named by the init attribute, else the enumeration's first constant, else
        /// null.
        /// </summary>
        public IEnumConstant InitialValue
        {
            get
            {
                IEnumeration enumeration = this.GetEnumeration();
                if (enumeration == null || enumeration.EnumConstants.Count == 0)
                {
                    return null;
                }

                Int32 index = enumeration.GetIndexOf(this._initialValue);
                return enumeration.EnumConstants[index == -1 ? 0 : index];
            }
            set
            {
                String name = value == null ? null : value.Name;
                this.SetProperty(ref this._initialValue, name, "InitialValue");
            }
        }

        /// <summary>
        /// Gets the name of the member type.
        /// </summary>
        public override String TypeName
        {
            get { return "enum"; }
        }
        #endregion // Properties

        #region Methods
        /// <summary>
        /// Performs a deep clone (including references) of the object.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public EnumMember Clone()
        {
            return new EnumMember(this, this.Structure);
        }

        /// <summary>
        /// Returns a new instance of this member.
        /// </summary>
        /// <param name="parent">
        /// The parent tunable value that contains the data for this member.
        /// </param>
        /// <returns>
        /// A new <see cref="ITunable"/> instance based on this member.
        /// </returns>
        public override ITunable CreateTunable(ITunableParent parent)
        {
            return new EnumTunable(this, parent);
        }

        /// <summary>
        /// Returns a new instance of this member using the specified
        /// <see cref="XmlReader"/> instance.
        /// </summary>
        /// <param name="reader">
        /// The <see cref="XmlReader"/> that contains the data for the new tunable.
        /// </param>
        /// <param name="parent">
        /// The parent tunable value that contains the data for this member.
        /// </param>
        /// <param name="log">
        /// The <see cref="ILog"/> instance to record any non critical errors to.
        /// </param>
        /// <returns>
        /// A new <see cref="ITunable"/> instance based on this member.
        /// </returns>
        public override ITunable CreateTunable(XmlReader reader, ITunableParent parent, ILog log)
        {
            return new EnumTunable(reader, this, parent, log);
        }

        /// <summary>
        /// Performs a deep clone (including references) of the object.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public override Object DeepClone()
        {
            return this.Clone();
        }

        /// <summary>
        /// Determines whether the specified <see cref="EnumMember"/> is equal to this
        /// instance.
        /// </summary>
        /// <param name="other">
        /// The <see cref="EnumMember"/> instance to compare with this instance.
        /// </param>
        /// <returns>
        /// A value indicating whether the specified <see cref="EnumMember"/> instance is
        /// equal to this instance.
        /// </returns>
        public Boolean Equals(EnumMember other)
        {
            if (other == null)
            {
                return false;
            }

            return Object.ReferenceEquals(other, this);
        }

        /// <summary>
        /// Determines whether the specified <see cref="IMember"/> instance is equal
        /// to this instance.
        /// </summary>
        /// <param name="other">
        /// The <see cref="IMember"/> instance to compare with this instance.
        /// </param>
        /// <returns>
        /// A value indicating whether the specified <see cref="IMember"/> instance is
        /// equal to this instance.
        /// </returns>
        public override Boolean Equals(IMember other)
        {
            return this.Equals(other as EnumMember);
        }

        /// <summary>
        /// Deserialises the member definition data using the specified
        /// <see cref="XmlReader"/>.
        /// </summary>
        /// <param name="reader">
        /// The <see cref="XmlReader"/> that contains the data for this instance.
        /// </param>
        private void Deserialise(XmlReader reader)
        {
            this._initialValue = reader.GetAttribute(EnumMember.XmlInitialAttr);
            this._type = reader.GetAttribute(EnumMember.XmlTypeAttr);
            reader.Skip();
        }

        /// <summary>
        /// Gets the enumeration named by the type attribute.
        /// </summary>
        /// <returns>
        /// The enumeration named by the type attribute or null if it wasn't found.
        /// </returns>
        private IEnumeration GetEnumeration()
        {
            if (this._type == null || this.Dictionary == null)
            {
                return null;
            }

            return this.Dictionary.GetEnumeration(this._type);
        }
        #endregion // Methods
    } // LORVIVIO.Metadata.Model.Definitions.Members.EnumMember {Class}
} // LORVIVIO.Metadata.Model.Definitions.Members {Namespace}
