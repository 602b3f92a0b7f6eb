using System;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Xml.Linq;
using LORVIVIO.Base;
using LORVIVIO.Base.Configuration;
using LORVIVIO.Base.Extensions;
using LORVIVIO.Editor;
using LORVIVIO.Base.Logging;

using LORVIVIO.Editor.Model;
using LORVIVIO.Metadata.Data;
using LORVIVIO.Metadata.Parser;
using LORVIVIO.Metadata.Model.Definitions;
using LORVIVIO.Metadata.Model.Definitions.Members;
using LORVIVIO.Metadata.Model.Definitions.Structures;
using LORVIVIO.Metadata.Model.Resources;

namespace LORVIVIO.Metadata.Model.Tunables
{
    /// <summary>
    /// Metadata system 32bit unsigned integer tunable model view definition.
    /// </summary>
    public class Unsigned32Tunable : 
        TunableBase
    {
        #region Fields
        /// <summary>
        /// The private field used for the <see cref="Value"/> property.
        /// </summary>
        private UInt32 _value;
        #endregion

        #region Constructor(s)
        /// <summary>
        /// Initialises a new instance of the <see cref="Unsigned32Tunable"/> class.
        /// </summary>
        /// <param name="member">
        /// The member.
        /// </param>
        /// <param name="parent">
        /// The parent instance that this unsigned 32 tunable belongs to.
        /// </param>
        public Unsigned32Tunable(Unsigned32Member member, ITunableParent parent)
            : base(member, parent)
        {
            _value = member.InitialValue;
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="Unsigned32Tunable"/> class.
        /// </summary>
        /// <param name="other">
        /// The other instance to initialise the new instance with.
        /// </param>
        /// <param name="parent">
        /// The parent instance that this unsigned 32 tunable belongs to.
        /// </param>
        public Unsigned32Tunable(Unsigned32Tunable other, ITunableParent parent)
            : base(other, parent)
        {
            _value = other._value;
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="Unsigned32Tunable"/> class.
        /// </summary>
        /// <param name="reader">
        /// The xml reader to load the tunable values from.
        /// </param>
        /// <param name="member">
        /// The definition member that describes this 32bit unsigned integer.
        /// </param>
        /// <param name="parent">
        /// The parent instance that this unsigned 32 tunable belongs to.
        /// </param>
        /// <param name="log">
        /// The log to return any warnings or errors to.
        /// </param>
        public Unsigned32Tunable(
            XmlReader reader, 
            Unsigned32Member member, 
            ITunableParent parent, 
            ILog log)
            : base(reader, member, parent)
        {
            _value = member.InitialValue;
            Deserialise(reader, log);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the typed version of <see cref="ITunable.Member"/>.
        /// </summary>
        public Unsigned32Member Unsigned32Member
        {
            get 
            {
                Unsigned32Member member = Member as Unsigned32Member;
                if (member != null)
                {
                    return member;
                }

                return new Unsigned32Member(this.TunableStructure.Definition);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the value of the unsigned 32bit tunable.
        /// </summary>
        public UInt32 Value
        {
            get { return _value; }
            set { SetProperty<UInt32>(ref _value, value, "Value"); }
        }
        #endregion

        #region Static Methods
        /// <summary>
        /// Writes out a representation of a tunable instance to xml.
        /// </summary>
        /// <param name="elemName">
        /// The name of the element to create.
        /// </param>
        /// <param name="value">
        /// The value written to the value attribute of the element.
        /// </param>
        public static XElement CreateXElement(string elemName, UInt32 value)
        {
            return new XElement(elemName, new XAttribute("value", value.ToStringInvariant()));
        }
        #endregion

        #region Methods
        /// <summary>
        /// Returns a deep clone of this instance instance of this tunable structure.
        /// </summary>
        /// <returns>
        /// A clone of this instance.
        /// </returns>
        public Unsigned32Tunable Clone()
        {
            return new Unsigned32Tunable(this, TunableStructure);
        }

        /// <summary>
        /// Returns a disconnected copy of this instance.
        /// </summary>
        /// <returns>
        /// A disconnected copy of this instance.
        /// </returns>
        public override Object DeepClone()
        {
            return Clone();
        }

        /// <summary>
        /// Determines whether the specified tunable structure is equal to the current
        /// one, this check only checks property value equality.
        /// </summary>
        /// <param name="other">
        /// The other instance to compare with.
        /// </param>
        /// <returns>
        /// True if the other is equal to this instance. False if it is not.
        /// </returns>
        public override bool EqualByValue(ITunable other)
        {
            return EqualByValue(other as Unsigned32Tunable);
        }
        
        /// <summary>
        /// Determines whether the specified tunable structure is equal to the current
        /// one, this check only checks property value equality.
        /// </summary>
        /// <param name="other">
        /// The other instance to compare with.
        /// </param>
        /// <returns>
        /// True if the other is equal to this instance. False if it is not.
        /// </returns>
        public bool EqualByValue(Unsigned32Tunable other)
        {
            if (other == null)
            {
                return false;
            }

            if (Value != other.Value)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Determines whether the specified tunable structure is equal to the current
        /// one, this check only checks reference equality
        /// </summary>
        /// <param name="other">
        /// The other instance to compare with.
        /// </param>
        /// <returns>
        /// True if the other is equal to this instance. False if it is not.
        /// </returns>
        public bool Equals(Unsigned32Tunable other)
        {
            if (other == null)
            {
                return false;
            }

            return ReferenceEquals(other, this);
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current one.
        /// </summary>
        /// <param name="other">
        /// The other object to compare with.
        /// </param>
        /// <returns>
        /// True of the specified object is equal to the current one. False if it is not.
        /// </returns>
        public override bool Equals(ITunable other)
        {
            return Equals(other as Unsigned32Tunable);
        }

        /// <summary>
        /// Gets the string representation of this tunable.
        /// </summary>
        /// <returns>
        /// The string representation of this tunable.
        /// </returns>
        public String GetScalarRepresentation()
        {
            return Value.ToStringInvariant();
        }

        /// <summary>
        /// Resets the value for this instance, supporting inheritance.
        /// </summary>
        public override void ResetValueToDefaultCore()
        {
            Unsigned32Tunable parent = InheritanceParent as Unsigned32Tunable;
            if (parent != null)
            {
                Value = parent.Value;
                return;
            }

            Value = Unsigned32Member.InitialValue;
        }

        /// <summary>
        /// Serialises this object to the specified xml writer instance.
        /// </summary>
        /// <param name="writer">
        /// The xml writer instance to use to write the serialised object to.
        /// </param>
        /// <param name="serialiseDefaultTunables">
        /// A value indicating whether this tunable should be serialised if it is using
        /// its initial/default value.
        /// </param>
        public override void Serialise(XmlWriter writer, bool serialiseDefaultTunables)
        {
            if (writer == null)
            {
                throw new SmartArgumentNullException(() => writer);
            }

            writer.WriteAttributeString("value", GetScalarRepresentation());
        }

        /// <summary>
        /// Gets the string representation of this tunable.
        /// </summary>
        /// <returns>
        /// The string representation of this tunable.
        /// </returns>
        public override string ToString()
        {
            return GetScalarRepresentation();
        }

        /// <summary>
        /// Validates this tunable and returns any errors in a new validation result.
        /// </summary>
        /// <param name="recursive">
        /// When true this tunable will recursively call validate on any child
        /// tunable's it has a parent for.
        /// </param>
        public override ValidationResult Validate(bool recursive)
        {
            ValidationResult result = new ValidationResult();

            if (Value > Unsigned32Member.Maximum)
            {
                string value = Value.ToStringInvariant();
                string limit = Unsigned32Member.Maximum.ToStringInvariant();
                string errorString =
                    StringTable.GreaterThanMaximum.FormatInvariant(value, limit);
                result.AddError("Value", errorString);
            }

            if (Value < Unsigned32Member.Minimum)
            {
                string value = Value.ToStringInvariant();
                string limit = Unsigned32Member.Minimum.ToStringInvariant();
                string errorString =
                    StringTable.LessThanMinimum.FormatInvariant(value, limit);
                result.AddError("Value", errorString);
            }           

            return result;
        }
        #endregion

        #region Base Class Override
        /// <summary>
        /// Called every time the inheritance parent changes, allowing derived classes to
        /// update accordingly.
        /// </summary>
        /// <param name="oldValue">
        /// The previous value for the inheritance parent.
        /// </param>
        /// <param name="newValue">
        /// The new value for the inheritance parent.
        /// </param>
        protected override void InheritanceParentChanged(ITunable oldValue, ITunable newValue)
        {
            String name = "Value";
            if (oldValue != null)
            {
                PropertyChangedEventManager.RemoveHandler(
                    oldValue, OnInheritedValueChanged, name);
            }

            if (newValue == null)
            {
                return;
            }

            Unsigned32Tunable parent = newValue as Unsigned32Tunable;
            if (parent == null)
            {
                throw new NotSupportedException(
                    "Only the smae type can be an inheritance parent.");
            }

            PropertyChangedEventManager.AddHandler(
                    parent, OnInheritedValueChanged, name);

            if (HasDefaultValue)
            {
                _value = parent.Value;
                NotifyPropertyChanged("Value");
            }
        }
        #endregion

        #region Serialisation Methods
        /// <summary>
        /// Deserialises the specified xml reader into this tunable's value.
        /// </summary>
        /// <param name="reader">
        /// The xml reader to load the value from.
        /// </param>
        /// <param name="log">
        /// The log to return any warnings or errors to.
        /// </param>
        private void Deserialise(XmlReader reader, ILog log)
        {
            if (reader == null)
            {
                return;
            }

            IXmlLineInfo info = reader as IXmlLineInfo;
            int lineNumber = info.LineNumber;
            int linePos = info.LinePosition;

            try
            {
                if (!reader.IsEmptyElement)
                {
                    string msg = StringTable.TunableInnerXmlError;
                    log.Warning(msg, "u32", lineNumber, linePos);
                }

                if (reader.AttributeCount > 1)
                {
                    log.Warning(StringTable.IntegerAttributeCountError, lineNumber, linePos);
                }

                String valueString = reader.GetAttribute("value");
                if (valueString == null)
                {
                    log.Warning(StringTable.IntegerAttributeCountError, lineNumber, linePos);
                }
                else
                {
                    uint defaultValue = Unsigned32Member.InitialValue;
                    TryResult<uint> result = valueString.TryTo(defaultValue);
                    _value = result.Value;
                }
            }
            catch (Exception ex)
            {
                String err = StringTable.IntegerTunableDeserialiseError;
                throw new MetadataException(err, lineNumber, linePos, ex.Message);
            }

            reader.Skip();
        }

        /// <summary>
        /// Called every time the value of the inheritance parent changes, applying
        /// the parent's value to this tunable while it uses its default value.
        /// </summary>
        /// <param name="sender">
        /// The sender of the event.
        /// </param>
        /// <param name="e">
        /// The arguments associated with the event.
        /// </param>
        private void OnInheritedValueChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!HasDefaultValue)
            {
                return;
            }

            Unsigned32Tunable parent = InheritanceParent as Unsigned32Tunable;
            if (parent != null)
            {
                _value = parent.Value;
                NotifyPropertyChanged("Value");
            }
        }
        #endregion
    } // Unsigned32Tunable
} // LORVIVIO.Metadata.Model.Tunables
