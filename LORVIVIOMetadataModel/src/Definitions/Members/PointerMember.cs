using System;
using LORVIVIO.Metadata.Model.Tunables;
using LORVIVIO.Base.Extensions;

using System.Xml;

namespace LORVIVIO.Metadata.Model.Definitions.Members
{
    /// <summary>
    /// Represents a structure member that points to another structure.
    /// </summary>
    public class PointerMember : MemberBase, IEquatable<PointerMember>
    {
        #region Fields
        private const String PointerPolicyExternal = "external_named";
        private const String PointerPolicyLazyLink = "lazylink";
        private const String PointerPolicyLink = "link";
        private const String PointerPolicyOwner = "owner";
        private const String PointerPolicySimpleOwner = "simple_owner";
        private const String XmlFromStringAttr = "fromString";
        private const String XmlGroupWidgetsAttr = "addGroupWidget";
        private const String XmlOnUnknownTypeAttr = "onUnknownType";
        private const String XmlPolicyAttr = "policy";
        private const String XmlToStringAttr = "toString";
        private const String XmlTypeAttr = "type";
        private const String XmlUserHandlesNullAttr = "userHandlesNull";
        private String _addGroupWidgets;
        private String _fromString;
        private String _onUnknownType;
        private String _policy;
        private String _toString;
        private String _type;
        private String _userHandlesNull;
        #endregion // Fields

        #region Constructors
        /// <summary>
        /// Initialises a new instance of the <see cref="PointerMember"/> class.
        /// </summary>
        /// <param name="structure">
        /// The structure definition instance this member is being defined for.
        /// </param>
        public PointerMember(IStructure structure)
            : base(structure)
        {
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="PointerMember"/> class using the
        /// specified structure definition as the base.
        /// </summary>
        /// <param name="other">
        /// The structure definition to base this instance on.
        /// </param>
        /// <param name="structure">
        /// The structure definition instance this member is being defined for.
        /// </param>
        public PointerMember(PointerMember other, IStructure structure)
            : base(other, structure)
        {
            this._addGroupWidgets = other._addGroupWidgets;
            this._policy = other._policy;
            this._onUnknownType = other._onUnknownType;
            this._toString = other._toString;
            this._fromString = other._fromString;
            this._type = other._type;
            this._userHandlesNull = other._userHandlesNull;
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="PointerMember"/> class using the
        /// specified <see cref="XmlReader"/>.
        /// </summary>
        /// <param name="reader">
        /// The <see cref="XmlReader"/> that contains the data for this instance.
        /// </param>
        /// <param name="structure">
        /// The structure definition instance this member is being defined for.
        /// </param>
        public PointerMember(XmlReader reader, IStructure structure)
            : base(reader, structure)
        {
            this.Deserialise(reader);
        }
        #endregion // Constructors

        #region Properties
        /// <summary>
        /// Gets or sets a value indicating whether this structure member can have
        /// widgets added to the group (and lead edit widgets) to manipulate this
        /// instance.
        /// </summary>
        public Boolean AddGroupWidgets
        {
            get { return this.Dictionary.To<Boolean>(this._addGroupWidgets, true); }
            set { this.SetProperty(ref this._addGroupWidgets, value.ToString(), "AddGroupWidgets"); }
        }

        /// <summary>
        /// Gets a value indicating whether elements deriving from the referenced
        /// structure definition can be held.
        /// </summary>
        public Boolean CanBeDerivedType
        {
            get
            {
                if (this.Policy == PointerPolicy.Owner)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets or sets the name of the xsct stream handler for this pointer type.
        /// </summary>
        public String FromStringMethod
        {
            get { return this._fromString; }
            set { this.SetProperty(ref this._fromString, value, "FromStringMethod"); }
        }

        /// <summary>
        /// Gets or sets the function name to call when an unknown type is encounted
        /// (related to inheritance).
        /// </summary>
        public String OnUnknownType
        {
            get { return this._onUnknownType; }
            set { this.SetProperty(ref this._onUnknownType, value, "OnUnknownType"); }
        }

        /// <summary>
        /// Gets a value indicating whether the parent structure owns the referenced
        /// structure instance.
        /// </summary>
        public Boolean OwnsObject
        {
            get
            {
                if (this.Policy == PointerPolicy.Owner ||
                    this.Policy == PointerPolicy.SimpleOwner)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets or sets the pointer policy that is enforced for this structure member.
        /// </summary>
        public PointerPolicy Policy
        {
            get { return this.GetPolicyFromString(this._policy); }
            set { this.SetProperty(ref this._policy, this.GetStringFromPolicy(value), "Policy"); }
        }

        /// <summary>
        /// Gets the actual structure definition that this member references.
        /// </summary>
        public IStructure ReferencedStructure
        {
            get { return this.GetStructureType(this.Structure.Dictionary); }
        }

        /// <summary>
        /// Gets or sets the name of the xsct stream handler for this pointer type.
        /// </summary>
        public String ToStringMethod
        {
            get { return this._toString; }
            set { this.SetProperty(ref this._toString, value, "ToStringMethod"); }
        }

        /// <summary>
        /// Gets or sets the name of the structure type that is referenced by the
        /// structure member.
        /// </summary>
        public String Type
        {
            get { return this._type; }
            set { this.SetProperty(ref this._type, value.ToString(), "Type", "EntityStructure"); }
        }

        /// <summary>
        /// Gets the name of the member type.
        /// </summary>
        public override String TypeName
        {
            get { return "pointer"; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the structure associated with
        /// this structure member can be null (or cannot be null depending on
        /// architecture)
        /// </summary>
        public Boolean UserHandlesNull
        {
            get { return this.Dictionary.To<Boolean>(this._userHandlesNull, false); }
            set { this.SetProperty(ref this._userHandlesNull, value.ToString(), "UserHandlesNull"); }
        }
        #endregion // Properties

        #region Methods
        /// <summary>
        /// Performs a deep clone (including references) of the object.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public PointerMember Clone()
        {
            return new PointerMember(this, this.Structure);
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
            return new PointerTunable(this, parent);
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
        /// The <see cref="LORVIVIO.Base.Logging.ILog"/> instance to record any non critical
        /// errors to.
        /// </param>
        /// <returns>
        /// A new <see cref="ITunable"/> instance based on this member.
        /// </returns>
        public override ITunable CreateTunable(XmlReader reader, ITunableParent parent, LORVIVIO.Base.Logging.ILog log)
        {
            return new PointerTunable(reader, this, parent, log);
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
        /// Determines whether the specified <see cref="PointerMember"/> is equal to this
        /// instance.
        /// </summary>
        /// <param name="other">
        /// The <see cref="PointerMember"/> instance to compare with this instance.
        /// </param>
        /// <returns>
        /// A value indicating whether the specified <see cref="PointerMember"/> instance is
        /// equal to this instance.
        /// </returns>
        public Boolean Equals(PointerMember other)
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
            return this.Equals(other as PointerMember);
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
            if (this._type != null)
            {
                writer.WriteAttributeString(PointerMember.XmlTypeAttr, this._type);
            }
            
            if (this._policy != null)
            {
                writer.WriteAttributeString(PointerMember.XmlPolicyAttr, this._policy);
            }
            
            if (this._onUnknownType != null)
            {
                writer.WriteAttributeString(PointerMember.XmlOnUnknownTypeAttr, this._onUnknownType);
            }
            
            if (this._toString != null)
            {
                writer.WriteAttributeString(PointerMember.XmlToStringAttr, this._toString);
            }
            
            if (this._fromString != null)
            {
                writer.WriteAttributeString(PointerMember.XmlFromStringAttr, this._fromString);
            }

            if (this._userHandlesNull != null)
            {
                writer.WriteAttributeString(
                    PointerMember.XmlUserHandlesNullAttr, this._userHandlesNull);
            }
            
            if (this._addGroupWidgets != null)
            {
                writer.WriteAttributeString(
                    PointerMember.XmlGroupWidgetsAttr, this._addGroupWidgets);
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
            if (this._type == null)
            {
                message =
                    LORVIVIO.Metadata.Model.Resources.StringTable.MissingRequiredAttributeError.FormatCurrent(
                    PointerMember.XmlTypeAttr, this.TypeName);
                result.AddError(message, this.Location);
            }
            else if (String.IsNullOrWhiteSpace(this._type))
            {
                message =
                    LORVIVIO.Metadata.Model.Resources.StringTable.EmptyRequiredAttributeError.FormatCurrent(
                    PointerMember.XmlTypeAttr, this.TypeName);
                result.AddError(message, this.Location);
            }

            if (this.Policy == PointerPolicy.Unknown)
            {
                message =
                    LORVIVIO.Metadata.Model.Resources.StringTable.MissingRequiredAttributeError.FormatCurrent(
                    PointerMember.XmlPolicyAttr, this.TypeName);
                result.AddError(message, this.Location);
            }
            else if (this.Policy == PointerPolicy.Unrecognised)
            {
                message =
                    LORVIVIO.Metadata.Model.Resources.StringTable.UnrecognisedRequiredAttributeError.FormatCurrent(
                    PointerMember.XmlPolicyAttr, this.TypeName, this._policy);
                result.AddError(message, this.Location);
            }

            if (this.ReferencedStructure == null)
            {
                message =
                    LORVIVIO.Metadata.Model.Resources.StringTable.UnresolvedStructureError.FormatCurrent(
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
            this._type = reader.GetAttribute(PointerMember.XmlTypeAttr);
            this._policy = reader.GetAttribute(PointerMember.XmlPolicyAttr);
            this._onUnknownType = reader.GetAttribute(PointerMember.XmlOnUnknownTypeAttr);
            this._toString = reader.GetAttribute(PointerMember.XmlToStringAttr);
            this._fromString = reader.GetAttribute(PointerMember.XmlFromStringAttr);
            this._userHandlesNull = reader.GetAttribute(PointerMember.XmlUserHandlesNullAttr);
            this._addGroupWidgets = reader.GetAttribute(PointerMember.XmlGroupWidgetsAttr);
            reader.Skip();
        }

        /// <summary>
        /// Converts the specified string to the corresponding enum type.
        /// </summary>
        /// <param name="policyName">
        /// The name of the policy to convert to an enum type.
        /// </param>
        /// <returns>
        /// The pointer policy that corresponds with the policy name.
        /// </returns>
        private PointerPolicy GetPolicyFromString(String policyName)
        {
            if (policyName == null)
            {
                return PointerPolicy.Unknown;
            }
            else if (String.Equals(policyName, PointerMember.PointerPolicyOwner))
            {
                return PointerPolicy.Owner;
            }
            else if (String.Equals(policyName, PointerMember.PointerPolicySimpleOwner))
            {
                return PointerPolicy.SimpleOwner;
            }
            else if (String.Equals(policyName, PointerMember.PointerPolicyExternal))
            {
                return PointerPolicy.External;
            }
            else if (String.Equals(policyName, PointerMember.PointerPolicyLink))
            {
                return PointerPolicy.Link;
            }
            else if (String.Equals(policyName, PointerMember.PointerPolicyLazyLink))
            {
                return PointerPolicy.LazyLink;
            }

            return PointerPolicy.Unrecognised;
        }

        /// <summary>
        /// Converts the specified policy to the corresponding string name.
        /// </summary>
        /// <param name="policy">
        /// The policy to convert to a string representation.
        /// </param>
        /// <returns>
        /// The string name that corresponds to the policy specified.
        /// </returns>
        private String GetStringFromPolicy(PointerPolicy policy)
        {
            switch (policy)
            {
                case PointerPolicy.Owner:
                    return PointerMember.PointerPolicyOwner;
                case PointerPolicy.SimpleOwner:
                    return PointerMember.PointerPolicySimpleOwner;
                case PointerPolicy.External:
                    return PointerMember.PointerPolicyExternal;
                case PointerPolicy.Link:
                    return PointerMember.PointerPolicyLink;
                case PointerPolicy.LazyLink:
                    return PointerMember.PointerPolicyLazyLink;
                case PointerPolicy.Unknown:
                default:
                    return null;
            }
        }

        /// <summary>
        /// Gets the structure definition instance of the specified type using the specified
        /// tree context.
        /// </summary>
        /// <param name="dictionary">
        /// The dictionary to search in.
        /// </param>
        /// <returns>
        /// A new instance of the type specified or null if it wasn't found.
        /// </returns>
        private IStructure GetStructureType(IDefinitionDictionary dictionary)
        {
            if (this._type == null || dictionary == null)
            {
                return null;
            }

            return dictionary.GetStructure(this._type);
        }
        #endregion // Methods
    } // LORVIVIO.Metadata.Model.Definitions.Members.PointerMember {Class}
} // LORVIVIO.Metadata.Model.Definitions.Members {Namespace}
