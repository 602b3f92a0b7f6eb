using System;
using System.Xml;
using LORVIVIO.Base.Extensions;
using LORVIVIO.Editor.Model;
using LORVIVIO.Metadata.Model.Resources;

namespace LORVIVIO.Metadata.Model.Definitions.Members
{
    /// <summary>
    /// The base of the array and map members: holds the member that defines each item, given
    /// by the member's single child element.
    /// </summary>
    public abstract class BaseCollectionMember : MemberBase
    {
        #region Fields
        private IMember _elementType;
        #endregion // Fields

        #region Constructors
        /// <summary>
        /// Initialises a new instance of the <see cref="BaseCollectionMember"/> class.
        /// </summary>
        /// <param name="structure">
        /// The structure definition instance this member is being defined for.
        /// </param>
        protected BaseCollectionMember(IStructure structure)
            : base(structure)
        {
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="BaseCollectionMember"/> class using the
        /// specified member as the base; the item member is cloned.
        /// </summary>
        /// <param name="other">
        /// The member to base this instance on.
        /// </param>
        /// <param name="structure">
        /// The structure definition instance this member is being defined for.
        /// </param>
        protected BaseCollectionMember(BaseCollectionMember other, IStructure structure)
            : base(other, structure)
        {
            if (other._elementType != null)
            {
                // ICloneable.Clone on a member calls its DeepClone.
                this._elementType = (IMember)other._elementType.Clone();
            }
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="BaseCollectionMember"/> class using the
        /// specified <see cref="XmlReader"/>.
        /// </summary>
        /// <param name="reader">
        /// The <see cref="XmlReader"/> that contains the data for this instance.
        /// </param>
        /// <param name="structure">
        /// The structure definition instance this member is being defined for.
        /// </param>
        protected BaseCollectionMember(XmlReader reader, IStructure structure)
            : base(reader, structure)
        {
            this.Deserialise(reader);
        }
        #endregion // Constructors

        #region Properties
        /// <summary>
        /// Gets the member that defines each item; null when none was given.
        /// </summary>
        public IMember ElementType
        {
            get { return this._elementType; }
        }
        #endregion // Properties

        #region Methods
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
    } // LORVIVIO.Metadata.Model.Definitions.Members.BaseCollectionMember {Class}
} // LORVIVIO.Metadata.Model.Definitions.Members {Namespace}
