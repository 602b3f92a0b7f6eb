using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml;
using LORVIVIO.Base.Logging;
using LORVIVIO.Editor;
using LORVIVIO.Metadata.Model.Definitions.Members;
using LORVIVIO.Metadata.Model.Resources;

namespace LORVIVIO.Metadata.Model.Tunables
{
    /// <summary>
    /// A tunable that holds a string value, written as the text content of its element.
    /// </summary>
    public class StringTunable : TunableBase
    {
        #region Fields
        /// <summary>
        /// The value of this tunable.
        /// </summary>
        private string _value;
        #endregion

        #region Constructor(s)
        /// <summary>
        /// Initializes a new instance of the <see cref="StringTunable"/> class using the
        /// specified definition member to base all the fields on.
        /// </summary>
        /// <param name="member">
        /// The member definition to base all the fields of this instance.
        /// </param>
        /// <param name="parent">
        /// The tunable parent for this tunable; if null then this is being created at the root
        /// of the structure tunable.
        /// </param>
        public StringTunable(StringMember member, ITunableParent parent)
            : base(member, parent)
        {
            this._value = member.InitialValue ?? String.Empty;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StringTunable"/> class using the
        /// specified tunable which to base all the values of this new instance on.
        /// </summary>
        /// <param name="other">
        /// The other string tunable to base all the fields on.
        /// </param>
        /// <param name="parent">
        /// The tunable parent for this tunable; if null then this is being created at the
        /// root of the structure tunable.
        /// </param>
        public StringTunable(StringTunable other, ITunableParent parent)
            : base(other, parent)
        {
            this._value = other._value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StringTunable"/> class using the
        /// specified definition member to base all the fields on, and deserialises the tunable
        /// using the specified XmlReader.
        /// </summary>
        /// <param name="reader">
        /// An reader that contains the current xml; used to deserialise the tunable.
        /// </param>
        /// <param name="member">
        /// The member definition to base all the fields of this instance.
        /// </param>
        /// <param name="parent">
        /// The tunable parent for this tunable; if null then this is being created at the root
        /// of the structure tunable.
        /// </param>
        /// <param name="log">
        /// The log that deserialisation warnings are written to.
        /// </param>
        public StringTunable(
            XmlReader reader, StringMember member, ITunableParent parent, ILog log)
            : base(reader, member, parent)
        {
            this._value = member.InitialValue ?? String.Empty;
            this.Deserialise(reader, log);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets a value indicating the string member that this instance is based on.
        /// </summary>
        public StringMember StringMember
        {
            get { return this.Member as StringMember; }
        }

        /// <summary>
        /// Gets or sets the value for this tunable; never null.
        /// </summary>
        public string Value
        {
            get
            {
                return this._value;
            }
            set
            {
                this.SetProperty(ref this._value, value ?? String.Empty);
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Creates a deep clone of the current instance.
        /// </summary>
        /// <returns>
        /// A new instance of the <see cref="StringTunable"/> that contains a deep copy of the
        /// current instance.
        /// </returns>
        public StringTunable Clone()
        {
            Debug.Assert(this.TunableStructure != null);
            Debug.Assert(this.Member != null);
            return new StringTunable(this, this.TunableStructure);
        }

        /// <summary>
        /// Creates a deep clone of the current instance.
        /// </summary>
        /// <returns>
        /// A new instance of the <see cref="ITunable"/> that contains a deep copy of the
        /// current instance.
        /// </returns>
        public override object DeepClone()
        {
            return this.Clone();
        }

        /// <summary>
        /// Determines whether the specified tunable is equal to the current tunable using
        /// its actual value.
        /// </summary>
        /// <param name="other">
        /// The other tunable which is being tested for equality.
        /// </param>
        /// <returns>
        /// True if the other tunable is equal to the current tunable; otherwise, false.
        /// </returns>
        public override bool EqualByValue(ITunable other)
        {
            return this.EqualByValue(other as StringTunable);
        }

        /// <summary>
        /// Determines whether the specified tunable is equal to the current tunable using
        /// its actual value.
        /// </summary>
        /// <param name="other">
        /// The other tunable which is being tested for equality.
        /// </param>
        /// <returns>
        /// True if the other tunable is equal to the current tunable; otherwise, false.
        /// </returns>
        public bool EqualByValue(StringTunable other)
        {
            if (other == null)
            {
                return false;
            }

            return String.Equals(this.Value, other.Value, StringComparison.Ordinal);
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
        public bool Equals(StringTunable other)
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
            return this.Equals(other as StringTunable);
        }

        /// <summary>
        /// Resets the value for the current instance to the default for the owning structure.
        /// </summary>
        public override void ResetValueToDefaultCore()
        {
            StringTunable stringInheritance = this.InheritanceParent as StringTunable;
            if (stringInheritance != null)
            {
                this.Value = stringInheritance.Value;
            }
            else
            {
                this.Value = this.StringMember.InitialValue;
            }
        }

        /// <summary>
        /// Serialises this tunable (and all of its child tunables) to the specified xml writer.
        /// </summary>
        /// <param name="writer">
        /// The xml writer to serialise this tunable model to.
        /// </param>
        /// <param name="serialiseDefaultTunables">
        /// A value indicating whether we should serialise any default tunables.
        /// </param>
        public override void Serialise(XmlWriter writer, bool serialiseDefaultTunables)
        {
            if (writer == null)
            {
                throw new SmartArgumentNullException(() => writer);
            }

            if (!String.IsNullOrEmpty(this.Value))
            {
                writer.WriteString(this.Value);
            }
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            return this.Value;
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

            StringTunable newParent = newValue as StringTunable;
            if (newParent == null)
            {
                throw new NotSupportedException(
                    "Only the same type can be an inheritance parent.");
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
        /// Deserialises this tunable from the text content of the element the specified reader
        /// is on, leaving the reader just past that element.
        /// </summary>
        /// <param name="reader">
        /// The xml reader to deserialise this tunable model from.
        /// </param>
        /// <param name="log">
        /// The log that deserialisation warnings are written to.
        /// </param>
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
                if (reader.HasAttributes)
                {
                    log.Warning(
                        StringTable.StringTunableDeserialiseAttributeError,
                        lineNumber,
                        linePosition);
                }

                // Reads the text of a non-empty element, or an empty string for an empty one,
                // and moves past the element in both cases.
                this._value = reader.ReadElementContentAsString();
            }
            catch (Exception ex)
            {
                string msg = StringTable.StringTunableDeserialiseError;
                throw new MetadataException(
                    msg, lineNumber, linePosition, ex.Message);
            }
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

            StringTunable otherString = this.InheritanceParent as StringTunable;
            if (otherString != null)
            {
                this._value = otherString.Value;
                this.NotifyPropertyChanged("Value");
            }
        }
        #endregion
    } // LORVIVIO.Metadata.Model.Tunables.StringTunable {Class}
} // LORVIVIO.Metadata.Model.Tunables {Namespace}
