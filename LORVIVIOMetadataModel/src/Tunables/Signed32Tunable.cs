using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using LORVIVIO.Editor.Model;
using LORVIVIO.Metadata.Model.Definitions.Members;
using LORVIVIO.Metadata.Model.Resources;
using LORVIVIO.Base;
using LORVIVIO.Base.Extensions;
using LORVIVIO.Base.Logging;
using LORVIVIO.Editor;

namespace LORVIVIO.Metadata.Model.Tunables
{
    /// <summary>
    /// A tunable that holds a signed 32-bit word value.
    /// </summary>
    public class Signed32Tunable : TunableBase
    {
        #region Fields
        /// <summary>
        /// The value of this tunable.
        /// </summary>
        private int _value;
        #endregion

        #region Constructor(s)
        /// <summary>
        /// Initializes a new instance of the <see cref="Signed32Tunable"/> class using the
        /// specified definition member to base all the fields on.
        /// </summary>
        /// <param name="member">
        /// The member definition to base all the fields of this instance.
        /// </param>
        /// <param name="parent">
        /// The tunable parent for this tunable; if null then this is being created at the root of the structure tunable.
        /// </param>
        public Signed32Tunable(Signed32Member member, ITunableParent parent)
            : base(member, parent)
        {
            this._value = member.InitialValue;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TunableBase"/> class using the
        /// specified tunable which to base all the values of this new instance on.
        /// </summary>
        /// <param name="other">
        /// The other 32 bit signed value tunable to base all the fields on.
        /// </param>
        /// <param name="parent">
        /// The tunable parent for this tunable; if null then this is being created at the
        /// root of the structure tunable.
        /// </param>
        public Signed32Tunable(Signed32Tunable other, ITunableParent parent)
            : base(other, parent)
        {
            this._value = other._value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Signed32Tunable"/> class using the
        /// specified definition member to base all the fields on, and deserialises the
        /// tunable using the specified XmlReader.
        /// </summary>
        /// <param name="reader">
        /// An reader that contains the current xml; used to deserialise the tunable.
        /// </param>
        /// <param name="member">
        /// The member definition to base all the fields of this instance.
        /// </param>
        /// <param name="parent">
        /// The tunable parent for this tunable; if null then this is being created at the
        /// root of the structure tunable.
        /// </param>
        /// <param name="log">
        /// The log that deserialisation warnings are written to.
        /// </param>
        public Signed32Tunable(
            XmlReader reader, Signed32Member member, ITunableParent parent, ILog log)
            : base(reader, member, parent)
        {
            this._value = member.InitialValue;
            this.Deserialise(reader, log);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets a value indicating the 32 bit signed value tunable model that this instance
        /// is based on.
        /// </summary>
        public Signed32Member Signed32Member
        {
            get
            {
                Signed32Member member = this.Member as Signed32Member;
                if (member != null)
                {
                    return member;
                }
                return new Signed32Member(this.TunableStructure.Definition);
            }
        }

        /// <summary>
        /// Gets or sets the value for this tunable.
        /// </summary>
        public int Value
        {
            get
            {
                return this._value;
            }
            set
            {
                this.SetProperty(ref this._value, value);
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Creates a deep clone of the current instance.
        /// </summary>
        /// <returns>
        /// A new instance of the <see cref="Signed32Tunable"/> that contains a deep copy of the
        /// current instance.
        /// </returns>
        public Signed32Tunable Clone()
        {
            Debug.Assert(this.TunableStructure != null);
            Debug.Assert(this.Member != null);
            return new Signed32Tunable(this, this.TunableStructure);
        }

        /// <summary>
        /// Creates a deep clone of the current instance.
        /// </summary>
        /// <returns>
        /// A new instance of the <see cref="ITunable"/> that contains a deep copy of the current
        /// instance.
        /// </returns>
        public override object DeepClone()
        {
            Debug.Assert(this.TunableStructure != null);
            Debug.Assert(this.Member != null);
            return this.Clone();
        }

        /// <summary>
        /// Determines whether the specified tunable is equal to the current tunable using its
        /// actual value.
        /// </summary>
        /// <param name="other">
        /// The other tunable which is being tested for equality.
        /// </param>
        /// <returns>
        /// True if the other tunable is equal to the current tunable; otherwise, false.
        /// </returns>
        public override bool EqualByValue(ITunable other)
        {
            return this.EqualByValue(other as Signed32Tunable);
        }

        /// <summary>
        /// Determines whether the specified tunable is equal to the current tunable using its
        /// actual value.
        /// </summary>
        /// <param name="other">
        /// The other tunable which is being tested for equality.
        /// </param>
        /// <returns>
        /// True if the other tunable is equal to the current tunable; otherwise, false.
        /// </returns>
        public bool EqualByValue(Signed32Tunable other)
        {
            if (other == null)
            {
                return false;
            }

            return this.Value == other.Value;
        }

        /// <summary>
        /// Determines whether the specified tunable is equal to the current tunable.
        /// </summary>
        /// <param name="other">
        /// The other tunable which is being tested for equality.
        /// </param>
        /// <returns>
        /// True if the other tunable is equal to the current tunable; otherwise, false.
        /// </returns>
        public bool Equals(Signed32Tunable other)
        {
            if (other == null)
            {
                return false;
            }

            return object.ReferenceEquals(other, this);
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current tunable.
        /// </summary>
        /// <param name="other">
        /// The other object which is being tested for equality.
        /// </param>
        /// <returns>
        /// True if the other object is equal to the current tunable; otherwise, false.
        /// </returns>
        public override bool Equals(ITunable other)
        {
            return this.Equals(other as Signed32Tunable);
        }

        /// <summary>
        /// Gets the representation of the value for this tunable to one to represent a
        /// scalar object.
        /// </summary>
        /// <returns>
        /// A string representation of the value for this tunable.
        /// </returns>
        public string GetScalarRepresentation()
        {
            return this.Value.ToStringInvariant();
        }

        /// <summary>
        /// Resets the value for the current instance to the default for the owning structure.
        /// </summary>
        public override void ResetValueToDefaultCore()
        {
            Signed32Tunable signedInheritance = this.InheritanceParent as Signed32Tunable;
            if (signedInheritance != null)
            {
                this.Value = signedInheritance.Value;
            }
            else
            {
                this.Value = Signed32Member.InitialValue;
            }
        }

        /// <summary>
        /// Serialises this tunable (and all of its child tunables) to the specified xml
        /// writer.
        /// </summary>
        /// <param name="writer">
        /// The xml writer to serialise this tunable model to.
        /// </param>
        /// <param name="serialiseDefaultTunables">
        /// A value indicating whether we should serialise any default tunables.
        /// </param>
        [SuppressMessage(
            "Microsoft.Design",
            "CA1062:Validate arguments of public methods",
            MessageId = "0",
            Justification = "We are using our own smart null checker.")]
        public override void Serialise(XmlWriter writer, bool serialiseDefaultTunables)
        {
            if (writer == null)
            {
                throw new SmartArgumentNullException(() => writer);
            }

            string valueStr = this.GetScalarRepresentation();
            writer.WriteAttributeString("value", valueStr);
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            return this.GetScalarRepresentation();
        }

        /// <summary>
        /// Checks this tunable to make sure that everything is as it should be. This is
        /// primarily used for unit checking.
        /// </summary>
        /// <param name="recursive">
        /// A value indicating whether the tunables child structures should also be validated.
        /// </param>
        /// <returns>
        /// A validation result that describes the things that are wrong with the tunable.
        /// </returns>
        public override ValidationResult Validate(bool recursive)
        {
            ValidationResult result = new ValidationResult();
            if (this.Value > this.Signed32Member.Maximum)
            {
                string value = this.Value.ToStringInvariant();
                string maximum = this.Signed32Member.Maximum.ToStringInvariant();
                string message =
                    StringTable.GreaterThanMaximum.FormatInvariant(value, maximum);
                result.AddError("Value", message);
            }

            if (this.Value < this.Signed32Member.Minimum)
            {
                string value = this.Value.ToStringInvariant();
                string minimum = this.Signed32Member.Minimum.ToStringInvariant();
                string message =
                    StringTable.LessThanMinimum.FormatInvariant(value, minimum);
                result.AddError("Value", message);
            }

            return result;
        }

        /// <summary>
        /// Called when this tunables inheritance parent changes; allows the tunable to update
        /// everything that needs to be inline with the new parent.
        /// </summary>
        /// <param name="oldValue">
        /// The old value for this tunables inheritance parent.
        /// </param>
        /// <param name="newValue">
        /// The new value for this tunables inheritance parent.
        /// </param>
        protected override void InheritanceParentChanged(ITunable oldValue, ITunable newValue)
        {
            const String Property = "Value";
            if (oldValue != null)
            {
                PropertyChangedEventManager.RemoveHandler(
                    oldValue, this.OnInheritedValueChanged, Property);
            }

            if (newValue == null)
            {
                return;
            }

            Signed32Tunable newParent = newValue as Signed32Tunable;
            if (newParent == null)
            {
                throw new NotSupportedException(
                    "Only the smae type can be an inheritance parent.");
            }

            PropertyChangedEventManager.AddHandler(
                newParent, this.OnInheritedValueChanged, Property);
            if (this.HasDefaultValue)
            {
                this._value = newParent.Value;
                this.NotifyPropertyChanged(Property);
            }
        }

        /// <summary>
        /// Deserialises this tunable (and any child tunables) so that their state matches
        /// that of the file stored at the specified file path.
        /// </summary>
        /// <param name="reader">
        /// The xml reader to deserialise this tunable model from.
        /// </param>
        /// <param name="log">
        /// The log that deserialisation warnings are written to.
        /// </param>
        [SuppressMessage(
            "Microsoft.Design",
            "CA1031:DoNotCatchGeneralExceptionTypes",
            Justification = "Any error is an error that is tunable deserialising specific " +
                "so that information is very valid.")]
        private void Deserialise(XmlReader reader, ILog log)
        {
            if (reader == null)
            {
                return;
            }

            IXmlLineInfo info = reader as IXmlLineInfo;
            int lineNumber = info.LineNumber;
            int linePosition = info.LinePosition;

            try
            {
                if (!reader.IsEmptyElement)
                {
                    string warning = StringTable.TunableInnerXmlError;
                    log.Warning(warning, "s32", lineNumber, linePosition);
                }

                if (reader.AttributeCount > 1)
                {
                    log.Warning(
                        StringTable.IntegerAttributeCountError, lineNumber, linePosition);
                }

                string attrVal = reader.GetAttribute("value");
                if (attrVal == null)
                {
                    log.Warning(StringTable.IntegerAttributeCountError, lineNumber, linePosition);
                }
                else
                {
                    int defaultVal = Signed32Member.InitialValue;
                    TryResult<int> result = Dictionary.TryTo(attrVal, defaultVal);
                    this._value = result.Value;
                }
            }
            catch (Exception ex)
            {
                string msg = StringTable.IntegerTunableDeserialiseError;
                throw new MetadataException(
                    msg, lineNumber, linePosition, ex.Message);
            }

            reader.Skip();
        }

        /// <summary>
        /// Called when the value of the inheritance parent changes.
        /// </summary>
        /// <param name="sender">
        /// The inheritance parent whose value changed.
        /// </param>
        /// <param name="e">
        /// The property changed event data.
        /// </param>
        private void OnInheritedValueChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!this.HasDefaultValue)
            {
                return;
            }

            Signed32Tunable otherSigned = this.InheritanceParent as Signed32Tunable;
            if (otherSigned != null)
            {
                this._value = otherSigned.Value;
                this.NotifyPropertyChanged("Value");
            }
        }
        #endregion
    } // LORVIVIO.Metadata.Model.Tunables.Signed32Tunable {Class}
} // LORVIVIO.Metadata.Model.Tunables {Namespace}
