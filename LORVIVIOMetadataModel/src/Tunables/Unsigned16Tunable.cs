using System;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using LORVIVIO.Base;
using LORVIVIO.Base.Extensions;
using LORVIVIO.Base.Logging;
using LORVIVIO.Editor;
using LORVIVIO.Editor.Model;
using LORVIVIO.Metadata.Model.Definitions.Members;
using LORVIVIO.Metadata.Model.Resources;
using System.Collections.Generic;

namespace LORVIVIO.Metadata.Model.Tunables
{

    /// <summary>
    /// A tunable that contains a 16 bit unsigned integer.
    /// </summary>
    public class Unsigned16Tunable : TunableBase
    {
        #region Fields
        /// <summary>
        /// The value stored within this tunable.
        /// </summary>
        private ushort _value;
        #endregion

        #region Constructors
        /// <summary>
        /// Initialises a new instance of the <see cref="Unsigned16Tunable"/> class.
        /// </summary>
        /// <param name="member">
        /// The member this tunable is an instance for.
        /// </param>
        public Unsigned16Tunable(Unsigned16Member member, ITunableParent parent)
            : base(member, parent)
        {
            _value = member.InitialValue;
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="Unsigned16Tunable"/> class.
        /// </summary>
        /// <param name="other">
        /// The other tunable to deep copy into this new instance.
        /// </param>
        public Unsigned16Tunable(Unsigned16Tunable other, ITunableParent parent)
            : base(other, parent)
        {
            _value = other._value;
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="Unsigned16Tunable"/> class.
        /// </summary>
        /// <param name="reader">
        /// The xml reader to create the tunable instance from.
        /// </param>
        /// <param name="member">
        /// The member this tunable is an instance for.
        /// </param>
        /// <param name="log">
        /// A log object to log any issues with.
        /// </param>
        public Unsigned16Tunable(
            XmlReader reader, Unsigned16Member member, ITunableParent parent, ILog log)
            : base(reader, member, parent)
        {
            _value = member.InitialValue;
            Deserialise(reader, log);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the Unsigned16Member member that describes what this member is from the
        /// definition view of things.
        /// </summary>
        public Unsigned16Member Unsigned16Member
        {
            get { return this.Member as Unsigned16Member ?? new Unsigned16Member(this.TunableStructure.Definition); }
        }

        /// <summary>
        /// Gets or sets the value for this tunable.
        /// </summary>
        public ushort Value
        {
            get
            {
                return _value;
            }
            set
            {
                SetProperty(ref _value, value);
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Clones this instance into another object instance.
        /// </summary>
        /// <returns>
        /// The newly created clone of this object.
        /// </returns>
        public Unsigned16Tunable Clone()
        {
            return new Unsigned16Tunable(this, this.TunableStructure);
        }

        /// <summary>
        /// Performs a deep clone returning the copied version as a base
        /// <see cref="ITunable"/> reference.
        /// </summary>
        /// <returns>
        /// The newly created clone of this object.
        /// </returns>
        public override object DeepClone()
        {
            return this.Clone();
        }

        /// <summary>
        /// Determines whether this tunable is equal to another by value.
        /// </summary>
        /// <param name="other">
        /// The other array to determine equality with.
        /// </param>
        /// <returns>
        /// True if this tunable is equal by value to other; otherwise false.
        /// </returns>
        public override bool EqualByValue(ITunable other)
        {
            return this.EqualByValue(other as Unsigned16Tunable);
        }

        /// <summary>
        /// Determines whether this tunable is equal to another by value.
        /// </summary>
        /// <param name="other">
        /// The other tunable to determine equality with.
        /// </param>
        /// <returns>
        /// True if this tunable is equal by value to other; otherwise false.
        /// </returns>
        public bool EqualByValue(Unsigned16Tunable other)
        {
            if (other == null)
            {
                return false;
            }

            return this.Value == other.Value;
        }

        /// <summary>
        /// Determines whether this tunable is equal to another.
        /// </summary>
        /// <param name="other">
        /// The other tunable to determine equality with.
        /// </param>
        /// <returns>
        /// True if this tunable is equal to other; otherwise false.
        /// </returns>
        public bool Equals(Unsigned16Tunable other)
        {
            if (other == null)
            {
                return false;
            }

            return Object.ReferenceEquals(other, this);
        }

        /// <summary>
        /// Determines whether this tunable is equal to another.
        /// </summary>
        /// <param name="other">
        /// The other tunable to determine equality with.
        /// </param>
        /// <returns>
        /// True if this tunable is equal to other; otherwise false.
        /// </returns>
        public override bool Equals(ITunable other)
        {
            return Equals(other as Unsigned16Tunable);
        }

        /// <summary>
        /// Gets the scalar string representation of this tunable.
        /// </summary>
        /// <returns>
        /// The string representation of this instance.
        /// </returns>
        public string GetScalarRepresentation()
        {
            return this.Value.ToStringInvariant();
        }

        /// <summary>
        /// Resets the value of this tunable back to its default state.
        /// </summary>
        public override void ResetValueToDefaultCore()
        {
            Unsigned16Tunable parent = this.InheritanceParent as Unsigned16Tunable;
            if (parent != null)
            {
                this.Value = parent.Value;
            }
            else
            {
                this.Value = this.Unsigned16Member.InitialValue;
            }
        }

        /// <summary>
        /// Serialises this tunable instance to the given writer.
        /// </summary>
        /// <param name="writer">
        /// The writer this tunable should be serialised to.
        /// </param>
        /// <param name="serialiseDefaultTunables">
        /// A value indicating whether tunables that have default values should be serialised.
        /// They are usually not serialised to reduce the data size of the serialised object.
        /// </param>
        public override void Serialise(XmlWriter writer, bool serialiseDefaultTunables)
        {
            if (writer == null)
            {
                throw new SmartArgumentNullException(() => writer);
            }

            writer.WriteAttributeString("value", this.GetScalarRepresentation());
        }

        /// <summary>
        /// Gets the string representation of this instance.
        /// </summary>
        /// <returns>
        /// The string representation of this instance.
        /// </returns>
        public override string ToString()
        {
            return this.GetScalarRepresentation();
        }

        /// <summary>
        /// Validates this tunable.
        /// </summary>
        /// <param name="recursive">
        /// A value indicating whether to include child errors inside the results.
        /// </param>
        /// <returns>
        /// A validation result for this tunable.
        /// </returns>
        public override ValidationResult Validate(bool recursive)
        {
            ValidationResult result = new ValidationResult();
            if (this.Value > this.Unsigned16Member.Maximum)
            {
                string value = this.Value.ToStringInvariant();
                string maximum = this.Unsigned16Member.Maximum.ToStringInvariant();
                string message = StringTable.GreaterThanMaximum.FormatInvariant(value, maximum);
                result.AddError("Value", message);
            }

            if (this.Value < this.Unsigned16Member.Minimum)
            {
                string value = this.Value.ToStringInvariant();
                string minimum = this.Unsigned16Member.Minimum.ToStringInvariant();
                string message = StringTable.LessThanMinimum.FormatInvariant(value, minimum);
                result.AddError("Value", message);
            }

            return result;
        }

        /// <summary>
        /// Adds/removes the property changed event handlers where needed when the
        /// inheritance parent is changed.
        /// </summary>
        /// <param name="oldValue">
        /// The old value for the inheritance parent.
        /// </param>
        /// <param name="newValue">
        /// The new value for the inheritance parent.
        /// </param>
        protected override void InheritanceParentChanged(ITunable oldValue, ITunable newValue)
        {
            string name = "Value";
            if (oldValue != null)
            {
                PropertyChangedEventManager.RemoveHandler(
                    oldValue, OnInheritedValueChanged, name);
            }

            if (newValue == null)
            {
                return;
            }

            Unsigned16Tunable newInheritanceParent = newValue as Unsigned16Tunable;
            if (newInheritanceParent == null)
            {
                throw new NotSupportedException(
                    "Only the smae type can be an inheritance parent.");
            }

            PropertyChangedEventManager.AddHandler(newInheritanceParent, OnInheritedValueChanged, name);

            if (this.HasDefaultValue)
            {
                _value = newInheritanceParent.Value;
                NotifyPropertyChanged(name);
            }
        }

        /// <summary>
        /// Deserialises this tunable instance from the specified xml reader.
        /// </summary>
        /// <param name="reader">
        /// The reader to deserialise this tunable from.
        /// </param>
        /// <param name="log">
        /// A log object to log any issues with.
        /// </param>
        private void Deserialise(XmlReader reader, ILog log)
        {
            if (reader == null)
            {
                return;
            }

            IXmlLineInfo xmlLineInfo = reader as IXmlLineInfo;

            int line = xmlLineInfo.LineNumber;
            int position = xmlLineInfo.LinePosition;

            // Read the value from the attribute
            try
            {
                if (!reader.IsEmptyElement)
                {
                    string warning = StringTable.TunableInnerXmlError;
                    log.Warning(warning, "u16", line, position);
                }

                // There should be just the one attribute
                if (reader.AttributeCount > 1)
                {
                    log.Warning(
                        StringTable.IntegerAttributeCountError, line, position);
                }

                string valueString = reader.GetAttribute("value");
                if (valueString == null)
                {
                    log.Warning(
                        StringTable.IntegerAttributeCountError, line, position);
                }
                else
                {
                    ushort defaultValue = Unsigned16Member.InitialValue;
                    TryResult<ushort> val = Dictionary.TryTo(valueString, defaultValue);
                    _value = val.Value;
                }
            }
            catch (Exception ex)
            {
                string error = StringTable.IntegerTunableDeserialiseError;
                throw new MetadataException(error, line, position, ex.Message);
            }

            reader.Skip();
        }

        /// <summary>
        /// Called when a property in the inheritance parent has changed.
        /// </summary>
        /// <param name="sender">
        /// The object that sent the event that this method is handling.
        /// </param>
        /// <param name="e">
        /// The event object containing this handlers event data.
        /// </param>
        private void OnInheritedValueChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!this.HasDefaultValue)
            {
                return;
            }

            Unsigned16Tunable inheritanceParent = this.InheritanceParent as Unsigned16Tunable;
            if (inheritanceParent != null)
            {
                _value = inheritanceParent.Value;
                NotifyPropertyChanged("Value");
            }
        }
        #endregion
    } // LORVIVIO.Metadata.Model.Tunables.Unsigned16Tunable {Class}
} // LORVIVIO.Metadata.Model.Tunables {Namespace}
