using System;
using System.Xml;
using LORVIVIO.Base.Extensions;
using LORVIVIO.Base.Logging;
using LORVIVIO.Editor.Model;
using LORVIVIO.Metadata.Model.Resources;
using LORVIVIO.Metadata.Model.Tunables;

namespace LORVIVIO.Metadata.Model.Definitions.Members
{
    /// <summary>
    /// Represents a structure member that holds an instance of another structure.
    /// </summary>
    public class StructMember : MemberBase, IEquatable<StructMember>
    {
        #region Fields
        private const String XmlTypeAttr = "type";
        private String _type;
        #endregion // Fields

        #region Constructors
        /// <summary>
        /// Initialises a new instance of the <see cref="StructMember"/> class.
        /// </summary>
        /// <param name="structure">
        /// The structure definition instance this member is being defined for.
        /// </param>
        public StructMember(IStructure structure)
            : base(structure)
        {
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="StructMember"/> class using the
        /// specified member as the base.
        /// </summary>
        /// <param name="other">
        /// The member to base this instance on.
        /// </param>
        /// <param name="structure">
        /// The structure definition instance this member is being defined for.
        /// </param>
        public StructMember(StructMember other, IStructure structure)
            : base(other, structure)
        {
            this._type = other._type;
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="StructMember"/> class using the
        /// specified <see cref="XmlReader"/>.
        /// </summary>
        /// <param name="reader">
        /// The <see cref="XmlReader"/> that contains the data for this instance.
        /// </param>
        /// <param name="structure">
        /// The structure definition instance this member is being defined for.
        /// </param>
        public StructMember(XmlReader reader, IStructure structure)
            : base(reader, structure)
        {
            this.Deserialise(reader);
        }
        #endregion // Constructors

        #region Properties
        /// <summary>
        /// Gets the structure definition that this member references; null when the type is
        /// missing or can't be found.
        /// </summary>
        public IStructure ReferencedStructure
        {
            get
            {
                if (this._type == null || this.Dictionary == null)
                {
                    return null;
                }

                return this.Dictionary.GetStructure(this._type);
            }
        }

        /// <summary>
        /// Gets or sets the name of the structure type that is referenced by this member.
        /// </summary>
        public String Type
        {
            get { return this._type; }
            set { this.SetProperty(ref this._type, value, "Type", "ReferencedStructure"); }
        }

        /// <summary>
        /// Gets the name of the member type.
        /// </summary>
        public override String TypeName
        {
            get { return "struct"; }
        }
        #endregion // Properties

        #region Methods
        /// <summary>
        /// Performs a deep clone (including references) of the object.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public StructMember Clone()
        {
            return new StructMember(this, this.Structure);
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
            return new StructTunable(this, parent);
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
            return new StructTunable(reader, this, parent, log);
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
        /// Determines whether the specified <see cref="StructMember"/> is equal to this
        /// instance.
        /// </summary>
        /// <param name="other">
        /// The <see cref="StructMember"/> instance to compare with this instance.
        /// </param>
        /// <returns>
        /// A value indicating whether the specified <see cref="StructMember"/> instance is
        /// equal to this instance.
        /// </returns>
        public Boolean Equals(StructMember other)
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
            return this.Equals(other as StructMember);
        }

        /// <summary>
        /// Performs validation checking on this instance: the type attribute must be given and
        /// must name a known structure.
        /// </summary>
        /// <param name="recursive">
        /// A value indicating whether child models should be validated as well.
        /// </param>
        /// <returns>
        /// The result of the validation check.
        /// </returns>
        public override ValidationResult Validate(Boolean recursive)
        {
            String message;
            ValidationResult result = new ValidationResult();
            this.ValidateBaseProperties(result);
            if (this._type == null)
            {
                message = StringTable.MissingRequiredAttributeError.FormatCurrent(
                    StructMember.XmlTypeAttr, this.TypeName);
                result.AddError(message, this.Location);
            }
            else if (this.ReferencedStructure == null)
            {
                message = StringTable.UnresolvedStructureError.FormatCurrent(
                    this._type, this.TypeName);
                result.AddError(message, this.Location);
            }

            return result;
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
            this._type = reader.GetAttribute(StructMember.XmlTypeAttr);
            reader.Skip();
        }
        #endregion // Methods
    } // LORVIVIO.Metadata.Model.Definitions.Members.StructMember {Class}
} // LORVIVIO.Metadata.Model.Definitions.Members {Namespace}
