using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml;
using LORVIVIO.Base;
using LORVIVIO.Base.Logging;
using LORVIVIO.Editor;
using LORVIVIO.Editor.Model;
using LORVIVIO.Metadata.Model.Definitions.Members;
using LORVIVIO.Metadata.Model.Resources;
using LORVIVIO.Base.Extensions;

namespace LORVIVIO.Metadata.Model.Tunables
{
    /// <summary>
    /// A 3d vector value; represents a X, Y, Z point in 3D space.
    /// </summary>
    public class Vec3VTunable : TunableBase
    {
        #region Fields
        /// <summary>
        /// Private field for the <see cref="X"/>, <see cref="Y"/> and <see cref="Z"/> props.
        /// </summary>
        private float[] _values;
        #endregion // Fields

        #region Constructor
        /// <summary>
        /// Initialises a new instance of the <see cref="Vec3VTunable"/> class.
        /// </summary>
        /// <param name="member">
        /// The member definition that this instance represents.
        /// </param>
        /// <param name="parent">
        /// The parent tunable structure that this tunable sits inside.
        /// </param>
        public Vec3VTunable(Vec3VMember member, ITunableParent parent)
            : base(member, parent)
        {
            this._values = new float[3];
            float[] defaultValues = member.InitialValue;
            for (int index = 0; index < defaultValues.Length && index < this._values.Length; index++)
            {
                this._values[index] = defaultValues[index];
            }
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="Vec3VTunable"/> class.
        /// </summary>
        /// <param name="member">
        /// The member definition that this instance represents.
        /// </param>
        /// <param name="parent">
        /// The parent tunable structure that this tunable sits inside.
        /// </param>
        /// <param name="components">
        /// The values that are to be set on this vector.
        /// </param>
        public Vec3VTunable(Vec3VMember member, ITunableParent parent, float[] components)
            : base(member, parent)
        {
            if (components.Length != 3)
            {
                throw new ArgumentException("Need to have 3 components to initialise a 3d-vector", "components");
            }

            this._values = new float[3];
            for (int index = 0; index < 3; index++)
            {
                this._values[index] = components[index];
            }
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="Vec3VTunable"/> class.
        /// </summary>
        /// <param name="other">
        /// The <see cref="Vec3VTunable"/> instance to copy the state from.
        /// </param>
        /// <param name="parent">
        /// The parent tunable structure that this tunable sits inside.
        /// </param>
        public Vec3VTunable(Vec3VTunable other, ITunableParent parent)
            : base(other, parent)
        {
            this._values = new float[3];
            for (int index = 0; index < other._values.Length && index < this._values.Length; index++)
            {
                this._values[index] = other._values[index];
            }
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="Vec3VTunable"/> class.
        /// </summary>
        /// <param name="reader">
        /// The reader instance to deserialise the tunable structure from.
        /// </param>
        /// <param name="member">
        /// The member definition that this instance represents.
        /// </param>
        /// <param name="parent">
        /// The parent tunable structure that this tunable sits inside.
        /// </param>
        /// <param name="log">
        /// The log to report problems to.
        /// </param>
        public Vec3VTunable(XmlReader reader, Vec3VMember member, ITunableParent parent, ILog log)
            : base(reader, member, parent)
        {
            this._values = new float[3];
            float[] defaultValues = member.InitialValue;
            for (int index = 0; index < defaultValues.Length && index < this._values.Length; index++)
            {
                this._values[index] = defaultValues[index];
            }

            this.Deserialise(reader, log);
        }
        #endregion // Constructor

        #region Properties
        /// <summary>
        /// Gets the definition of this tunable.
        /// </summary>
        public Vec3VMember Vec3VMember
        {
            get
            {
                Vec3VMember member = this.Member as Vec3VMember;
                if (member != null)
                {
                    return member;
                }

                return new Vec3VMember(this.TunableStructure.Definition);
            }
        }

        /// <summary>
        /// The X component of this vector.
        /// </summary>
        public float X
        {
            get { return this._values[0]; }
            set { this.SetProperty<float>(ref this._values[0], value, "X"); }
        }

        /// <summary>
        /// The Y component of this vector.
        /// </summary>
        public float Y
        {
            get { return this._values[1]; }
            set { this.SetProperty<float>(ref this._values[1], value, "Y"); }
        }

        /// <summary>
        /// The Z component of this vector.
        /// </summary>
        public float Z
        {
            get { return this._values[2]; }
            set { this.SetProperty<float>(ref this._values[2], value, "Z"); }
        }
        #endregion // Properties

        #region Methods
        /// <summary>
        /// Clones this instance using the <see cref="Vec3VTunable(Vec3VTunable, ITunableParent)"/> constructor.
        /// </summary>
        public Vec3VTunable Clone()
        {
            return new Vec3VTunable(this, this.TunableStructure);
        }

        /// <summary>
        /// Copy this instance by calling the <see cref="Clone"/> method.
        /// </summary>
        public override object DeepClone()
        {
            return this.Clone();
        }

        /// <summary>
        /// Determines if the specified object is equal to this instance by doing a field
        /// by field comparison.
        /// </summary>
        /// <param name="other">
        /// The <see cref="Vec3VTunable"/> instance to compare against.
        /// </param>
        /// <returns>
        /// True if the specified object represents an identical value of the system state.
        /// </returns>
        public override bool EqualByValue(ITunable other)
        {
            return this.EqualByValue(other as Vec3VTunable);
        }

        /// <summary>
        /// Determines if the specified object is equal to this instance by doing a field
        /// by field comparison.
        /// </summary>
        /// <param name="other">
        /// The <see cref="Vec3VTunable"/> instance to compare against.
        /// </param>
        /// <returns>
        /// True if the specified object represents an identical value of the system state.
        /// </returns>
        public bool EqualByValue(Vec3VTunable other)
        {
            if (other == null)
            {
                return false;
            }

            if (this.X != other.X)
            {
                return false;
            }

            if (this.Y != other.Y)
            {
                return false;
            }

            if (this.Z != other.Z)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Determines if the specified object is equal to this instance by doing a reference
        /// equality check.
        /// </summary>
        /// <param name="other">
        /// The <see cref="Vec3VTunable"/> instance to compare against.
        /// </param>
        /// <returns>
        /// True if the specified object it this instance.
        /// </returns>
        public bool Equals(Vec3VTunable other)
        {
            if (other == null)
            {
                return false;
            }

            return Object.ReferenceEquals(other, this);
        }

        /// <summary>
        /// Determines if the specified object is equal to this instance by doing a reference
        /// equality check.
        /// </summary>
        /// <param name="other">
        /// The <see cref="Vec3VTunable"/> instance to compare against.
        /// </param>
        /// <returns>
        /// True if the specified object it this instance.
        /// </returns>
        public override bool Equals(ITunable other)
        {
            return this.Equals(other as Vec3VTunable);
        }

        /// <summary>
        /// Resets the value of this instance to its default value.
        /// </summary>
        public override void ResetValueToDefaultCore()
        {
            Vec3VTunable inheritanceParent = this.InheritanceParent as Vec3VTunable;
            if (inheritanceParent != null)
            {
                this.X = inheritanceParent.X;
                this.Y = inheritanceParent.Y;
                this.Z = inheritanceParent.Z;
            }
            else
            {
                float[] values = this.Vec3VMember.InitialValue;
                this.X = values[0];
                this.Y = values[1];
                this.Z = values[2];
            }
        }

        /// <summary>
        /// Serialises the components of this vector tunable instance using the
        /// specified xml writer object.
        /// </summary>
        /// <param name="writer">
        /// The xml writer to serialise this instance with.
        /// </param>
        /// <param name="serialiseDefaultTunables">
        /// A value indicating whether the tunables whose value is the same as their default
        /// should also be serialised.
        /// </param>
        public override void Serialise(XmlWriter writer, bool serialiseDefaultTunables)
        {
            if (writer == null)
            {
                throw new SmartArgumentNullException(() => writer);
            }

            writer.WriteAttributeString("x", this.GetScalarRepresentation(this.X));
            writer.WriteAttributeString("y", this.GetScalarRepresentation(this.Y));
            writer.WriteAttributeString("z", this.GetScalarRepresentation(this.Z));
        }

        /// <summary>
        /// Returns a string representation of this instance; representing this 3 component
        /// vector.
        /// </summary>
        public override string ToString()
        {
            List<string> components = new List<string>();
            components.Add(this.GetScalarRepresentation(this.X));
            components.Add(this.GetScalarRepresentation(this.Y));
            components.Add(this.GetScalarRepresentation(this.Z));
            return String.Join(" ", components);
        }

        /// <summary>
        /// When overridden in a derived class; validates this instance returning a value
        /// indicating whether it is in a correct valid state.
        /// </summary>
        /// <param name="recursive">
        /// A value indicating whether vectors that contain sub structures should recurse onto
        /// these objects when validating.
        /// </param>
        /// <returns>
        /// A validation result representing the result of this validation check.
        /// </returns>
        public override ValidationResult Validate(bool recursive)
        {
            ValidationResult result = new ValidationResult();
            string[] componentNames = new string[] { "X", "Y", "Z" };
            string maximumStr = this.Vec3VMember.Maximum.ToStringInvariant();
            string minimumStr = this.Vec3VMember.Minimum.ToStringInvariant();
            float maximum = this.Vec3VMember.Maximum;
            float minimum = this.Vec3VMember.Minimum;
            string greaterThanMaximumFormat = StringTable.GreaterThanMaximum;
            string lesserThanMinimumFormat = StringTable.LessThanMinimum;
            for (int index = 0; index < this._values.Length; index++)
            {
                if (this._values[index] > maximum)
                {
                    string valueStr = this._values[index].ToStringInvariant();
                    string message = greaterThanMaximumFormat.FormatInvariant(valueStr, maximumStr);
                    result.AddError(componentNames[index], message);
                }

                if (this._values[index] < minimum)
                {
                    string valueStr = this._values[index].ToStringInvariant();
                    string message = lesserThanMinimumFormat.FormatInvariant(valueStr, minimumStr);
                    result.AddError(componentNames[index], message);
                }
            }

            return result;
        }
        #endregion // Methods

        #region Inheritance
        /// <summary>
        /// Called when this instance gets a new value set as its inheritance parent.
        /// </summary>
        /// <param name="oldValue">
        /// The old value that was set on this instance.
        /// </param>
        /// <param name="newValue">
        /// The new value that was set on this instance.
        /// </param>
        protected override void InheritanceParentChanged(ITunable oldValue, ITunable newValue)
        {
            string[] dataProperties = new string[] { "X", "Y", "Z" };

            if (oldValue != null)
            {
                foreach (string property in dataProperties)
                {
                    PropertyChangedEventManager.RemoveHandler(
                        oldValue, this.OnInheritedValueChanged, property);
                }
            }

            if (newValue == null)
            {
                return;
            }

            Vec3VTunable newInheritanceParent = newValue as Vec3VTunable;
            if (newInheritanceParent == null)
            {
                throw new NotSupportedException(
                    "Only the smae type can be an inheritance parent.");
            }

            foreach (string property in dataProperties)
            {
                PropertyChangedEventManager.AddHandler(
                    newInheritanceParent, this.OnInheritedValueChanged, property);
            }

            if (this.HasDefaultValue)
            {
                this._values[0] = newInheritanceParent.X;
                this._values[1] = newInheritanceParent.Y;
                this._values[2] = newInheritanceParent.Z;

                foreach (string property in dataProperties)
                {
                    this.NotifyPropertyChanged(property);
                }
            }
        }
        #endregion // Inheritance

        #region Serialisation
        /// <summary>
        /// Deserialises this instance from a xml reader instance.
        /// </summary>
        /// <param name="reader">
        /// The reader to deserialise this instance from.
        /// </param>
        /// <param name="log">
        /// The log to report problems to.
        /// </param>
        private void Deserialise(XmlReader reader, ILog log)
        {
            if (reader == null)
            {
                return;
            }

            IXmlLineInfo info = reader as IXmlLineInfo;
            string lineNumber = info.LineNumber.ToStringInvariant();
            string linePosition = info.LinePosition.ToStringInvariant();
            try
            {
                int numberOfAttributesRead = 0;
                for (int index = 0; index < reader.AttributeCount; index++)
                {
                    reader.MoveToAttribute(index);
                    string localName = reader.LocalName;
                    string value = reader.Value;

                    if (String.Equals(localName, "x"))
                    {
                        TryResult<float> conversion = Dictionary.TryTo<float>(value, this._values[0]);
                        if (!conversion.Success)
                        {
                            string message = StringTable.VectorAttributeParseError;
                            log.Warning(message, "x", value, lineNumber, linePosition);
                        }

                        this._values[0] = conversion.Value;
                        numberOfAttributesRead++;
                    }
                    else if (String.Equals(localName, "y"))
                    {
                        TryResult<float> conversion = Dictionary.TryTo<float>(value, this._values[1]);
                        if (!conversion.Success)
                        {
                            string message = StringTable.VectorAttributeParseError;
                            log.Warning(message, "y", value, lineNumber, linePosition);
                        }

                        this._values[1] = conversion.Value;
                        numberOfAttributesRead++;
                    }
                    else if (String.Equals(localName, "z"))
                    {
                        TryResult<float> conversion = Dictionary.TryTo<float>(value, this._values[2]);
                        if (!conversion.Success)
                        {
                            string message = StringTable.VectorAttributeParseError;
                            log.Warning(message, "z", value, lineNumber, linePosition);
                        }

                        this._values[2] = conversion.Value;
                        numberOfAttributesRead++;
                    }
                    else
                    {
                        string message = StringTable.Vector3dUnrecognisedAttributeError;
                        log.Warning(message, lineNumber, linePosition);
                    }
                }

                if (numberOfAttributesRead != this.Vec3VMember.Dimension)
                {
                    string message = StringTable.Vector3dTunableDataMissingError;
                    log.Warning(message, lineNumber, linePosition);
                }
            }
            catch (Exception ex)
            {
                string formatString = StringTable.Vector3dTunableDeserialiseError;
                throw new MetadataException(formatString, lineNumber, linePosition, ex.Message);
            }

            reader.Skip();
        }

        /// <summary>
        /// Gets the scalar representation for the specified scalar value; this is so we drop
        /// the floating point precision for smaller files if no high precision vectors are
        /// used.
        /// </summary>
        /// <param name="value">
        /// The value to format.
        /// </param>
        /// <returns>
        /// The formatted string.
        /// </returns>
        private string GetScalarRepresentation(float value)
        {
            if (this.Vec3VMember.HighPrecision)
            {
                return value.ToStringInvariant("F9");
            }
            else
            {
                return value.ToStringInvariant("F6");
            }
        }
        #endregion // Serialisation

        #region Event Handling
        /// <summary>
        /// Responds to the property changed event raised from a vector inheritance parent.
        /// </summary>
        private void OnInheritedValueChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!this.HasDefaultValue)
            {
                return;
            }

            Vec3VTunable inheritanceParent = this.InheritanceParent as Vec3VTunable;
            Debug.Assert(inheritanceParent != null, "Invalid inheritance parent for Vec3V Tunable");
            if (inheritanceParent != null)
            {
                this._values[0] = inheritanceParent.X;
                this.NotifyPropertyChanged("X");
                this._values[1] = inheritanceParent.Y;
                this.NotifyPropertyChanged("Y");
                this._values[2] = inheritanceParent.Z;
                this.NotifyPropertyChanged("Z");
            }
        }
        #endregion // Event Handling
    } // LORVIVIO.Metadata.Model.Tunables.Vec3VTunable {Class}
} // LORVIVIO.Metadata.Model.Tunables {Namespace}
