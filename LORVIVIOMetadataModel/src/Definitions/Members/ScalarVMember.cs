using System;
using System.Xml;
using System.Collections.Generic;
using LORVIVIO.Metadata.Model.Tunables;
using LORVIVIO.Metadata.Model.Resources;
using LORVIVIO.Base.Extensions;
using LORVIVIO.Base.Logging;

namespace LORVIVIO.Metadata.Model.Definitions.Members
{
    /// <summary>
    /// Represents a structure member that holds a scalar vector value.
    /// </summary>
    public class ScalarVMember : MemberBase, IEquatable<ScalarVMember>, IScalarMember, IHasInitialValue<Single>, IHasRange<Single>, IHasStep<Single>, IHasPrecision, IHasDecimalPlace
    {
        #region Fields
        private const String FloatTypeAngle = "angle";
        private const String XmlDecimalPlacesAttr = "ui_decimalPlaces";
        private const String XmlHighPrecisionAttr = "highPrecision";
        private const String XmlInitialAttr = "init";
        private const String XmlMaxAttr = "max";
        private const String XmlMinAttr = "min";
        private const String XmlStepAttr = "step";
        private const String XmlTypeAttr = "type";
        private String _decimalPlaces;
        private String _highPrecision;
        private String _initialValue;
        private String _maximum;
        private String _minimum;
        private String _step;
        private String _type;
        #endregion // Fields

        #region Constructor(s)
        /// <summary>
        /// Initialises a new instance of the <see cref="ScalarVMember"/> class.
        /// </summary>
        /// <param name="structure">
        /// The structure definition instance this member is being defined for.
        /// </param>
        public ScalarVMember(IStructure structure)
            : base(structure)
        {
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="ScalarVMember"/> class using the
        /// specified structure definition as the base.
        /// </summary>
        /// <param name="other">
        /// The structure definition to base this instance on.
        /// </param>
        /// <param name="structure">
        /// The structure definition instance this member is being defined for.
        /// </param>
        public ScalarVMember(ScalarVMember other, IStructure structure)
            : base(other, structure)
        {
            this._initialValue = other._initialValue;
            this._minimum = other._minimum;
            this._maximum = other._maximum;
            this._step = other._step;
            this._decimalPlaces = other._decimalPlaces;
            this._highPrecision = other._highPrecision;
            this._type = other._type;
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="ScalarVMember"/> class using the
        /// specified <see cref="XmlReader"/>.
        /// </summary>
        /// <param name="reader">
        /// The <see cref="XmlReader"/> that contains the data for this instance.
        /// </param>
        /// <param name="structure">
        /// The structure definition instance this member is being defined for.
        /// </param>
        public ScalarVMember(XmlReader reader, IStructure structure)
            : base(reader, structure)
        {
            this.Deserialise(reader);
        }
        #endregion // Constructor(s)

        #region Properties
        /// <summary>
        /// Gets or sets the number of decimal places used when displaying the value.
        /// </summary>
        public Int16 DecimalPlaces
        {
            get
            {
                return this.Dictionary.To<Int16>(this._decimalPlaces, -1);
            }
            set
            {
                this.SetProperty(ref this._decimalPlaces, value.ToString(), "DecimalPlaces");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the xml output should be done in
        /// high precision.
        /// </summary>
        public Boolean HighPrecision
        {
            get
            {
                return this.Dictionary.To<Boolean>(this._highPrecision, false);
            }
            set
            {
                this.SetProperty(ref this._highPrecision, value.ToString(), "HighPrecision");
            }
        }

        /// <summary>
        /// Gets or sets the initial value of this member if no data has been specified.
        /// </summary>
        public Single InitialValue
        {
            get { return this.Dictionary.To<Single>(this._initialValue, 0); }
            set { this.SetProperty(ref this._initialValue, value.ToString(), "InitialValue"); }
        }

        /// <summary>
        /// Gets or sets the maximum value that this scalar can have.
        /// </summary>
        public Single Maximum
        {
            get
            {
                Single defaultMax = 3.402823466E+35f;
                if (this.Type == FloatType.Angle)
                {
                    defaultMax = 2.0f * (Single)Math.PI;
                }

                return this.Dictionary.To<Single>(this._maximum, defaultMax);
            }
            set { this.SetProperty(ref this._maximum, value.ToString(), "Maximum"); }
        }

        /// <summary>
        /// Gets or sets the minimum value that this scalar can have.
        /// </summary>
        public Single Minimum
        {
            get
            {
                Single defaultMin = -3.402823466E+35f;
                if (this.Type == FloatType.Angle)
                {
                    defaultMin = 0.0f;
                }

                return this.Dictionary.To<Single>(this._minimum, defaultMin);
            }
            set { this.SetProperty(ref this._minimum, value.ToString(), "Minimum"); }
        }

        /// <summary>
        /// Gets the number of components this scalar structure member contains.
        /// </summary>
        public Int32 ScalarComponentCount
        {
            get { return 1; }
        }

        /// <summary>
        /// Gets the name of the scalar tunable content.
        /// </summary>
        public String ScalarContent
        {
            get { return this.TypeName; }
        }

        /// <summary>
        /// Gets or sets the step value that can be used when editing a scalar structure member.
        /// </summary>
        public Single Step
        {
            get
            {
                Single defaultStep = 0.1f;
                if (this.Type == FloatType.Angle)
                {
                    defaultStep = 0.01f;
                }

                return this.Dictionary.To<Single>(this._step, defaultStep);
            }
            set { this.SetProperty(ref this._step, value.ToString(), "Step"); }
        }

        /// <summary>
        /// Gets or sets the float type for this member. This determines which data type
        /// to use in memory.
        /// </summary>
        public FloatType Type
        {
            get { return this.GetTypeFromString(this._type); }
            set { this.SetProperty(ref this._type, this.GetStringFromType(value), "Type"); }
        }

        /// <summary>
        /// Gets the name of the member type.
        /// </summary>
        public override String TypeName
        {
            get { return "scalarv"; }
        }
        #endregion // Properties

        #region Methods
        /// <summary>
        /// Performs a deep clone (including references) of the object.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public ScalarVMember Clone()
        {
            return new ScalarVMember(this, this.Structure);
        }

        /// <summary>
        /// Returns a new instance of this member.
        /// </summary>
        /// <param name="parent">
        /// The parent for the new instance.
        /// </param>
        /// <returns>
        /// A new <see cref="ITunable"/> instance based on this member.
        /// </returns>
        public override ITunable CreateTunable(ITunableParent parent)
        {
            return new ScalarVTunable(this, parent);
        }

        /// <summary>
        /// Returns a new instance of this member.
        /// </summary>
        /// <param name="components">
        /// The string components that make up the value of the new instance.
        /// </param>
        /// <param name="parent">
        /// The parent for the new instance.
        /// </param>
        /// <returns>
        /// A new <see cref="ITunable"/> instance based on this member.
        /// </returns>
        public ITunable CreateTunable(List<String> components, ITunableParent parent)
        {
            if (components.Count != 1)
            {
                String text = StringTable.ScalarVComponentCountError;
                text = text.FormatInvariant(components.Count.ToString());
                throw new InvalidOperationException(text);
            }

            ScalarVTunable tunable = new ScalarVTunable(this, parent);
            LORVIVIO.Base.TryResult<Single> result = this.Dictionary.TryTo<Single>(components[0], 0);
            if (result.Success == false)
            {
                String text = StringTable.ScalarVParseError;
                text = text.FormatInvariant(components[0]);
                throw new InvalidOperationException(text);
            }
            
            tunable.Value = result.Value;
            return tunable;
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
        public override ITunable CreateTunable(XmlReader reader, ITunableParent parent, ILog log)
        {
            return new ScalarVTunable(reader, this, parent, log);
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
        /// Determines whether the specified <see cref="ScalarVMember"/> is equal to this
        /// instance.
        /// </summary>
        /// <param name="other">
        /// The <see cref="ScalarVMember"/> instance to compare with this instance.
        /// </param>
        /// <returns>
        /// A value indicating whether the specified <see cref="ScalarVMember"/> instance is
        /// equal to this instance.
        /// </returns>
        public Boolean Equals(ScalarVMember other)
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
            return this.Equals(other as ScalarVMember);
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
            if (this._initialValue != null)
            {
                writer.WriteAttributeString(ScalarVMember.XmlInitialAttr, this._initialValue);
            }

            if (this._minimum != null)
            {
                writer.WriteAttributeString(ScalarVMember.XmlMinAttr, this._minimum);
            }

            if (this._maximum != null)
            {
                writer.WriteAttributeString(ScalarVMember.XmlMaxAttr, this._maximum);
            }

            if (this._step != null)
            {
                writer.WriteAttributeString(ScalarVMember.XmlStepAttr, this._step);
            }

            if (this._decimalPlaces != null)
            {
                writer.WriteAttributeString(ScalarVMember.XmlDecimalPlacesAttr, this._decimalPlaces);
            }

            if (this._highPrecision != null)
            {
                writer.WriteAttributeString(ScalarVMember.XmlHighPrecisionAttr, this._highPrecision);
            }

            if (this._type != null)
            {
                writer.WriteAttributeString(ScalarVMember.XmlTypeAttr, this._type);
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

            if (!this.Dictionary.Validate<Single>(this._minimum, true))
            {
                message = StringTable.FormatAttributeWarning.FormatCurrent(
                    ScalarVMember.XmlMinAttr, this._minimum, "float");
                result.AddWarning(message, this.Location);
            }

            if (!this.Dictionary.Validate<Single>(this._maximum, true))
            {
                message = StringTable.FormatAttributeWarning.FormatCurrent(
                    ScalarVMember.XmlMaxAttr, this._maximum, "float");
                result.AddWarning(message, this.Location);
            }

            if (!this.Dictionary.Validate<Single>(this._step, true))
            {
                message = StringTable.FormatAttributeWarning.FormatCurrent(
                    ScalarVMember.XmlStepAttr, this._step, "float");
                result.AddWarning(message, this.Location);
            }

            if (!this.Dictionary.Validate<Single>(this._initialValue, true))
            {
                message = StringTable.FormatAttributeWarning.FormatCurrent(
                    ScalarVMember.XmlInitialAttr, this._initialValue, "float");
                result.AddWarning(message, this.Location);
            }

            if (!this.Dictionary.Validate<Boolean>(this._highPrecision, true))
            {
                message = StringTable.FormatAttributeWarning.FormatCurrent(
                    ScalarVMember.XmlHighPrecisionAttr, this._highPrecision, "boolean");
                result.AddWarning(message, this.Location);
            }

            if (!this.Dictionary.Validate<Int16>(this._decimalPlaces, true))
            {
                message = StringTable.FormatAttributeWarning.FormatCurrent(
                    ScalarVMember.XmlDecimalPlacesAttr, this._decimalPlaces, "short");
                result.AddWarning(message, this.Location);
            }

            Single min = this.Minimum;
            Single max = this.Maximum;
            Single step = this.Step;
            Single init = this.InitialValue;
            if (min.CompareTo(max) > 0)
            {
                message = StringTable.MinGreaterThanMaxWarning.FormatCurrent(
                    min.ToString(), max.ToString());
                result.AddWarning(message, this.Location);
            }

            if (init.CompareTo(max) > 0 || init.CompareTo(min) < 0)
            {
                message = StringTable.InitialOutsideOfRangeWarning.FormatCurrent(
                    init.ToString(), min.ToString(), max.ToString());
                result.AddWarning(message, this.Location);
            }

            if (this.Type == FloatType.Unrecognised)
            {
                message = StringTable.UnrecognisedFloatTypeWarning.FormatCurrent(this._type);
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
            this._initialValue = reader.GetAttribute(ScalarVMember.XmlInitialAttr);
            this._minimum = reader.GetAttribute(ScalarVMember.XmlMinAttr);
            this._maximum = reader.GetAttribute(ScalarVMember.XmlMaxAttr);
            this._step = reader.GetAttribute(ScalarVMember.XmlStepAttr);
            this._decimalPlaces = reader.GetAttribute(ScalarVMember.XmlDecimalPlacesAttr);
            this._highPrecision = reader.GetAttribute(ScalarVMember.XmlHighPrecisionAttr);
            this._type = reader.GetAttribute(ScalarVMember.XmlTypeAttr);
            reader.Skip();
        }

        /// <summary>
        /// Converts the specified type to the corresponding string name.
        /// </summary>
        /// <param name="type">
        /// The type to convert to a string representation.
        /// </param>
        /// <returns>
        /// The string name of the type specified.
        /// </returns>
        private String GetStringFromType(FloatType type)
        {
            switch (type)
            {
                case FloatType.Angle:
                    return ScalarVMember.FloatTypeAngle;
                case FloatType.Standard:
                case FloatType.Unrecognised:
                default:
                    return null;
            }
        }

        /// <summary>
        /// Converts the specified string name to a enum type.
        /// </summary>
        /// <param name="type">
        /// The name of the type to convert to a enum.
        /// </param>
        /// <returns>
        /// The enum type of the type specified.
        /// </returns>
        private FloatType GetTypeFromString(String type)
        {
            if (type == null)
            {
                return FloatType.Standard;
            }
            else if (type.Equals(ScalarVMember.FloatTypeAngle))
            {
                return FloatType.Angle;
            }

            return FloatType.Unrecognised;
        }
        #endregion // Methods
    } // LORVIVIO.Metadata.Model.Definitions.Members.ScalarVMember {Class}
} // LORVIVIO.Metadata.Model.Definitions.Members {Namespace}
