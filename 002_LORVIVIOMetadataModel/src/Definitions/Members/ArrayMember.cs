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
    /// Represents a structure member that holds a list of items, each of one member type given
    /// by the member's single child element.
    /// </summary>
    public class ArrayMember : MemberBase, IEquatable<ArrayMember>
    {
        #region Fields
        private IMember _elementType;
        #endregion // Fields

        #region Constructors
        /// <summary>
        /// Initialises a new instance of the <see cref="ArrayMember"/> class.
        /// </summary>
        /// <param name="structure">
        /// The structure definition instance this member is being defined for.
        /// </param>
        public ArrayMember(IStructure structure)
            : base(structure)
        {
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="ArrayMember"/> class using the
        /// specified member as the base; the item member is cloned.
        /// </summary>
        /// <param name="other">
        /// The member to base this instance on.
        /// </param>
        /// <param name="structure">
        /// The structure definition instance this member is being defined for.
        /// </param>
        public ArrayMember(ArrayMember other, IStructure structure)
            : base(other, structure)
        {
            if (other._elementType != null)
            {
                // ICloneable.Clone on a member calls its DeepClone.
                this._elementType = (IMember)other._elementType.Clone();
            }
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="ArrayMember"/> class using the
        /// specified <see cref="XmlReader"/>.
        /// </summary>
        /// <param name="reader">
        /// The <see cref="XmlReader"/> that contains the data for this instance.
        /// </param>
        /// <param name="structure">
        /// The structure definition instance this member is being defined for.
        /// </param>
        public ArrayMember(XmlReader reader, IStructure structure)
            : base(reader, structure)
        {
            this.Deserialise(reader);
        }
        #endregion // Constructors

        #region Properties
        /// <summary>
        /// Gets the member that defines each item of the array; null when none was given.
        /// </summary>
        public IMember ElementType
        {
            get { return this._elementType; }
        }

        /// <summary>
        /// Gets the name of the member type.
        /// </summary>
        public override String TypeName
        {
            get { return "array"; }
        }
        #endregion // Properties

        #region Methods
        /// <summary>
        /// Performs a deep clone (including references) of the object.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public ArrayMember Clone()
        {
            return new ArrayMember(this, this.Structure);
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
            return new ArrayTunable(this, parent);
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
            return new ArrayTunable(reader, this, parent, log);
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
        /// Determines whether the specified <see cref="ArrayMember"/> is equal to this
        /// instance.
        /// </summary>
        /// <param name="other">
        /// The <see cref="ArrayMember"/> instance to compare with this instance.
        /// </param>
        /// <returns>
        /// A value indicating whether the specified <see cref="ArrayMember"/> instance is
        /// equal to this instance.
        /// </returns>
        public Boolean Equals(ArrayMember other)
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
            return this.Equals(other as ArrayMember);
        }

        /// <summary>
        /// Performs validation checking on this instance: an item member must be given.
        /// </summary>
        /// <param name="recursive">
        /// A value indicating whether the item member should be validated as well.
        /// </param>
        /// <returns>
        /// The result of the validation check.
        /// </returns>
        public override ValidationResult Validate(Boolean recursive)
        {
            ValidationResult result = new ValidationResult();
            this.ValidateBaseProperties(result);
            if (this._elementType == null)
            {
                result.AddError(StringTable.MissingElementType, this.Location);
            }
            else if (recursive)
            {
                result.AddChildResults(this._elementType.Validate(recursive));
            }

            return result;
        }

        /// <summary>
        /// Deserialises the member definition data using the specified
        /// <see cref="XmlReader"/>: the first child element is the item member.
        /// </summary>
        /// <param name="reader">
        /// The <see cref="XmlReader"/> that contains the data for this instance.
        /// </param>
        private void Deserialise(XmlReader reader)
        {
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }

            reader.ReadStartElement();
            while (reader.MoveToElementOrComment())
            {
                if (reader.NodeType == XmlNodeType.Comment || this._elementType != null)
                {
                    reader.Skip();
                    continue;
                }

                this._elementType = LORVIVIO.Metadata.Model.Definitions.Structure.CreateMember(
                    reader, this.Structure);
            }

            if (reader.NodeType == XmlNodeType.EndElement)
            {
                reader.ReadEndElement();
            }
        }
        #endregion // Methods
    } // LORVIVIO.Metadata.Model.Definitions.Members.ArrayMember {Class}
} // LORVIVIO.Metadata.Model.Definitions.Members {Namespace}
