using System;
using System.Xml;
using LORVIVIO.Base.Extensions;

namespace LORVIVIO.Metadata.Model.Definitions.Members
{
    /// <summary>
    /// Represents a member that is not supposed to be serialised. This is defining a spacing in the structure to make it compatible with the platform.
    /// </summary>
    public class PadMember : MemberBase, IEquatable<PadMember>
    {
        #region Fields
        private const String XmlBytesAttr = "bytes";
        private String _bytes;
        #endregion // Fields

        #region Constructor(s)
        /// <summary>
        /// Initialises a new instance of the <see cref="PadMember"/> class.
        /// </summary>
        /// <param name="structure">
        /// The structure definition instance this member is being defined for.
        /// </param>
        public PadMember(IStructure structure)
            : base(structure)
        {
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="PadMember"/> class using the
        /// specified structure definition as the base.
        /// </summary>
        /// <param name="other">
        /// The structure definition to base this instance on.
        /// </param>
        /// <param name="structure">
        /// The structure definition instance this member is being defined for.
        /// </param>
        public PadMember(PadMember other, IStructure structure)
            : base(other, structure)
        {
            this._bytes = other._bytes;
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="PadMember"/> class using the
        /// specified <see cref="XmlReader"/>.
        /// </summary>
        /// <param name="reader">
        /// The <see cref="XmlReader"/> that contains the data for this instance.
        /// </param>
        /// <param name="structure">
        /// The structure definition instance this member is being defined for.
        /// </param>
        public PadMember(XmlReader reader, IStructure structure)
            : base(reader, structure)
        {
            this.Deserialise(reader);
        }
        #endregion // Constructor(s)

        #region Properties
        /// <summary>
        /// Gets or sets the amount of bytes to pad by.
        /// </summary>
        public Int32 Bytes
        {
            get { return this.Dictionary.To<Int32>(this._bytes, 0); }
            set { this.SetProperty(ref this._bytes, value.ToString(), "Bytes"); }
        }

        /// <summary>
        /// Gets a value indicating whether this member can be instantiated (has its
        /// own Tunable instance).
        /// </summary>
        public override Boolean CanBeInstanced
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the name of the member type.
        /// </summary>
        public override String TypeName
        {
            get { return "pad"; }
        }
        #endregion // Properties

        #region Methods
        /// <summary>
        /// Performs a deep clone (including references) of the object.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public PadMember Clone()
        {
            return new PadMember(this, this.Structure);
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
        /// Determines whether the specified <see cref="PadMember"/> is equal to this
        /// instance.
        /// </summary>
        /// <param name="other">
        /// The <see cref="PadMember"/> instance to compare with this instance.
        /// </param>
        /// <returns>
        /// A value indicating whether the specified <see cref="PadMember"/> instance is
        /// equal to this instance.
        /// </returns>
        public Boolean Equals(PadMember other)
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
        /// The System.Object to compare with this instance.
        /// </param>
        /// <returns>
        /// A value indicating whether the specified <see cref="IMember"/> instance is
        /// equal to this instance.
        /// </returns>
        public override Boolean Equals(IMember other)
        {
            return this.Equals(other as PadMember);
        }

        /// <summary>
        /// Serialises the member to the specified <see cref="XmlWriter"/>.
        /// </summary>
        /// <param name="writer">
        /// The <see cref="XmlWriter"/> to serialise to.
        /// </param>
        public override void Serialise(XmlWriter writer)
        {
            if (writer == null)
            {
                throw new LORVIVIO.Editor.SmartArgumentNullException(() => writer);
            }

            this.SerialiseBaseAttributes(writer);
            if (this._bytes != null)
            {
                writer.WriteAttributeString(PadMember.XmlBytesAttr, this._bytes);
            }
        }

        /// <summary>
        /// When overridden in a derived class, performs validation checking
        /// on this instance.
        /// </summary>
        /// <param name="recursive">
        /// A value indicating whether child models should be validated as well.
        /// </param>
        /// <returns>
        /// The result of the validation check.
        /// </returns>
        public override LORVIVIO.Editor.Model.ValidationResult Validate(Boolean recursive)
        {
            String message;
            LORVIVIO.Editor.Model.ValidationResult result = new LORVIVIO.Editor.Model.ValidationResult();
            this.ValidateBaseProperties(result);

            if (!this.Dictionary.Validate<Int32>(this._bytes, true))
            {
                message =
                    LORVIVIO.Metadata.Model.Resources.StringTable.FormatAttributeWarning.FormatCurrent(
                    PadMember.XmlBytesAttr, this._bytes, "int");
                result.AddWarning(message, this.Location);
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
            this._bytes = reader.GetAttribute(PadMember.XmlBytesAttr);
            reader.Skip();
        }
        #endregion // Methods
    } // LORVIVIO.Metadata.Model.Definitions.Members.PadMember {Class}
} // LORVIVIO.Metadata.Model.Definitions.Members {Namespace}
