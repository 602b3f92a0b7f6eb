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
    /// A 2d vector value; represents a X, Y point in 2D space.
    /// </summary>
    public class Vec2VTunable : TunableBase
    {
        #region Fields
        /// <summary>
        /// Private field for the <see cref="X"/> and <see cref="Y"/> props.
        /// </summary>
        private float[] _values;
        #endregion
        #region Constructor
        /// <summary>
        /// Initialises a new instance of the <see cref="Vec2VTunable"/> class.
        /// </summary>
        /// <param name="member">
        /// The member definition that this instance represents.
        /// </param>
        /// <param name="parent">
        /// The parent tunable structure that this tunable sits inside.
        /// </param>
        public Vec2VTunable(Vec2VMember member, ITunableParent parent)
            : base(member, parent)
        {
            this._values = new float[2];
            float[] defaultValues = member.InitialValue;
            for (int index = 0; index < defaultValues.Length && index < this._values.Length; index++)
            {
                this._values[index] = defaultValues[index];
            }
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="Vec2VTunable"/> class.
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
        public Vec2VTunable(Vec2VMember member, ITunableParent parent, float[] components)
            : base(member, parent)
        {
            if (components.Length != 2)
            {
                throw new ArgumentException("Need to have 2 components to initialise a 2d-vector", "components");
            }

            this._values = new float[2];
            for (int index = 0; index < 2; index++)
            {
                this._values[index] = components[index];
            }
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="Vec2VTunable"/> class.
        /// </summary>
        /// <param name="other">
        /// The <see cref="Vec2VTunable"/> instance to copy the state from.
        /// </param>
        /// <param name="parent">
        /// The parent tunable structure that this tunable sits inside.
        /// </param>
        public Vec2VTunable(Vec2VTunable other, ITunableParent parent)
            : base(other, parent)
        {
            this._values = new float[2];
            for (int index = 0; index < other._values.Length && index < this._values.Length; index++)
            {
                this._values[index] = other._values[index];
            }
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="Vec2VTunable"/> class.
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
        public Vec2VTunable(XmlReader reader, Vec2VMember member, ITunableParent parent, ILog log)
            : base(reader, member, parent)
        {
            this._values = new float[2];
            float[] defaultValues = member.InitialValue;
            for (int index = 0; index < defaultValues.Length && index < this._values.Length; index++)
            {
                this._values[index] = defaultValues[index];
            }

            this.Deserialise(reader, log);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the definition of this tunable.
        /// </summary>
        public Vec2VMember Vec2VMember
        {
            get
            {
                Vec2VMember member = this.Member as Vec2VMember;
                if (member != null)
                {
                    return member;
                }

                return new Vec2VMember(this.TunableStructure.Definition);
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
        #endregion

        #region Methods
        /// <summary>
        /// Clones this instance using the <see cref="Vec2VTunable(Vec2VTunable, ITunableParent)"/> constructor.
        /// </summary>
        public Vec2VTunable Clone()
        {
            return new Vec2VTunable(this, this.TunableStructure);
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
        /// The <see cref="Vec2VTunable"/> instance to compare against.
        /// </param>
        /// <returns>
        /// True if the specified object represents an identical value of the system state.
        /// </returns>
        public override bool EqualByValue(ITunable other)
        {
            return this.EqualByValue(other as Vec2VTunable);
        }

        /// <summary>
        /// Determines if the specified object is equal to this instance by doing a field
        /// by field comparison.
        /// </summary>
        /// <param name="other">
        /// The <see cref="Vec2VTunable"/> instance to compare against.
        /// </param>
        /// <returns>
        /// True if the specified object represents an identical value of the system state.
        /// </returns>
        public bool EqualByValue(Vec2VTunable other)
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

            return true;
        }

        /// <summary>
        /// Determines if the specified object is equal to this instance by doing a reference
        /// equality check.
        /// </summary>
        /// <param name="other">
        /// The <see cref="Vec2VTunable"/> instance to compare against.
        /// </param>
        /// <returns>
        /// True if the specified object it this instance.
        /// </returns>
        public bool Equals(Vec2VTunable other)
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
        /// The <see cref="Vec2VTunable"/> instance to compare against.
        /// </param>
        /// <returns>
        /// True if the specified object it this instance.
        /// </returns>
        public override bool Equals(ITunable other)
        {
            return this.Equals(other as Vec2VTunable);
        }

        /// <summary>
        /// Resets the value of this instance to its default value.
        /// </summary>
        public override void ResetValueToDefaultCore()
        {
            Vec2VTunable inheritanceParent = this.InheritanceParent as Vec2VTunable;
            if (inheritanceParent != null)
            {
                this.X = inheritanceParent.X;
                this.Y = inheritanceParent.Y;
            }
            else
            {
                float[] values = this.Vec2VMember.InitialValue;
                this.X = values[0];
                this.Y = values[1];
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
        }

        /// <summary>
        /// Returns a string representation of this instance; representing this 2 component
        /// vector.
        /// </summary>
        public override string ToString()
        {
            List<string> components = new List<string>();
            components.Add(this.GetScalarRepresentation(this.X));
            components.Add(this.GetScalarRepresentation(this.Y));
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
            string[] componentNames = new string[] { "X", "Y" };
            string maximumStr = this.Vec2VMember.Maximum.ToStringInvariant();
            string minimumStr = this.Vec2VMember.Minimum.ToStringInvariant();
            float maximum = this.Vec2VMember.Maximum;
            float minimum = this.Vec2VMember.Minimum;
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
        #endregion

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
            string[] dataProperties = new string[] { "X", "Y" };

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

            Vec2VTunable newInheritanceParent = newValue as Vec2VTunable;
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
                    else
                    {
                        string message = StringTable.Vector2dUnrecognisedAttributeError;
                        log.Warning(message, lineNumber, linePosition);
                    }
                }

                if (numberOfAttributesRead != this.Vec2VMember.Dimension)
                {
                    string message = StringTable.Vector2dTunableDataMissingError;
                    log.Warning(message, lineNumber, linePosition);
                }
            }
            catch (Exception ex)
            {
                string formatString = StringTable.Vector2dTunableDeserialiseError;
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
            if (this.Vec2VMember.HighPrecision)
            {
                return value.ToStringInvariant("F9");
            }
            else
            {
                return value.ToStringInvariant("F6");
            }
        }
        #endregion Serialisation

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

            Vec2VTunable inheritanceParent = this.InheritanceParent as Vec2VTunable;
            Debug.Assert(inheritanceParent != null, "Invalid inheritance parent for Vec2V Tunable");
            if (inheritanceParent != null)
            {
                this._values[0] = inheritanceParent.X;
                this.NotifyPropertyChanged("X");
                this._values[1] = inheritanceParent.Y;
                this.NotifyPropertyChanged("Y");
            }
        }
        #endregion // Event Handling
    } // LORVIVIO.Metadata.Model.Tunables.Vec2VTunable {Class}
} // LORVIVIO.Metadata.Model.Tunables {Namespace}
