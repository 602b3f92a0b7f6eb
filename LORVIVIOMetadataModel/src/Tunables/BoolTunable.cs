/*
 * Wraps a single boolean tunable whose value starts from the member's InitialValue. It is read
 * from and written to a "value" attribute on an otherwise empty element. While it still has its
 * default value, it follows an inheritance parent of the same type by listening for that parent's
 * Value change.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using LORVIVIO.Base;
using LORVIVIO.Base.Extensions;
using LORVIVIO.Base.Logging;
using LORVIVIO.Editor;
using LORVIVIO.Metadata.Model.Definitions.Members;
using LORVIVIO.Metadata.Model.Resources;
using System.Xml.Linq;

namespace LORVIVIO.Metadata.Model.Tunables
{
    /// <summary>
    /// Metadata Tunable implementation; encapsulates the IMemberBool
    /// definition.
    /// </summary>
    public class BoolTunable : TunableBase
    {
        private bool _value;

        public BoolTunable(BoolMember member, ITunableParent parent)
            : base(member, parent)
        {
            _value = member.InitialValue;
        }

        public BoolTunable(BoolTunable other, ITunableParent parent)
            : base(other, parent)
        {
            _value = other._value;
        }

        public BoolTunable(XmlReader reader, BoolMember member, ITunableParent parent, ILog log)
            : base(reader, member, parent)
        {
            // Seeded before Deserialise, so a missing value attribute, which only logs a warning,
            // still leaves the member's default in place.
            this._value = member.InitialValue;
            this.Deserialise(reader, log);
        }

        public BoolMember BoolMember
        {
            get
            {
                BoolMember boolMember = this.Member as BoolMember;
                if (boolMember != null)
                {
                    return boolMember;
                }

                // When Member is not a BoolMember, each call builds a new BoolMember from the
                // structure's definition.
                return new BoolMember(this.TunableStructure.Definition);
            }
        }

        #region Properties
        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public bool Value
        {
            get { return _value; }
            set { this.SetProperty(ref _value, value); }
        }
        #endregion // Properties

        /// <summary>
        /// Builds an element such as &lt;name value="True"/&gt;; bool.ToString makes the attribute
        /// "True" or "False", the same form Serialise writes.
        /// </summary>
        public static XElement CreateXElement(String elemName, bool value)
        {
            return new XElement(elemName,
                new XAttribute("value", value.ToString())
                );
        }

        /// <summary>
        /// Clones this <see cref="BoolTunable"/> instance.
        /// </summary>
        public new BoolTunable Clone()
        {
            return new BoolTunable(this, this.TunableStructure);
        }

        /// <summary>
        /// Clones this instance by a deep copy using the clone method.
        /// </summary>
        public override Object DeepClone()
        {
            return this.Clone();
        }

        /// <summary>
        /// Determines whether this tunables value is equal to the given tunables value.
        /// </summary>
        public override bool EqualByValue(ITunable other)
        {
            return this.EqualByValue(other as BoolTunable);
        }

        public bool EqualByValue(BoolTunable other)
        {
            if (other == null)
            {
                return false;
            }

            // Value equality; Equals below compares identity instead.
            return (this.Value == other.Value);
        }

        public bool Equals(BoolTunable other)
        {
            if (other == null)
            {
                return false;
            }

            // Reference identity only: distinct tunables with equal values are not Equal.
            return Object.ReferenceEquals(other, this);
        }

        public override bool Equals(ITunable other)
        {
            return this.Equals(other as BoolTunable);
        }

        /// <summary>
        /// Resets this instance to its default value.
        /// </summary>
        public override void ResetValueToDefaultCore()
        {
            // A parent's current value takes priority over the member's InitialValue.
            BoolTunable parent = this.InheritanceParent as BoolTunable;

            if (parent != null)
            {
                this.Value = parent.Value;
                return;
            }

            this.Value = this.BoolMember.InitialValue;
        }

        public override void Serialise(XmlWriter writer, bool serialiseDefaultTunables)
        {
            if (writer == null)
            {
                throw new SmartArgumentNullException(() => writer);
            }

            // Writes only the value attribute, so the caller must have opened the element and not
            // yet written any content, since attributes have to precede it.
            writer.WriteAttributeString("value", _value.ToString());
        }

        #region Overrides
        protected override void InheritanceParentChanged(ITunable oldValue, ITunable newValue)
        {
            string propName = "Value";

            // Unsubscribes from the old parent before subscribing to the new one, so only the
            // current parent's Value changes are handled.
            if (oldValue != null)
            {
                PropertyChangedEventManager.RemoveHandler(oldValue, this.OnInheritedValueChanged, propName);
            }

            if (newValue == null)
            {
                return;
            }

            // Casts newValue itself; a parent of any other tunable type throws.
            BoolTunable parent = newValue as BoolTunable;
            if (parent == null)
            {
                throw new NotSupportedException("Only the smae type can be an inheritance parent.");
            }

            PropertyChangedEventManager.AddHandler(parent, this.OnInheritedValueChanged, propName);

            // Only a tunable still at its default copies the parent's value right away.
            if (this.HasDefaultValue)
            {
                _value = parent.Value;
                this.NotifyPropertyChanged(propName);
            }
        }
        #endregion

        #region Private Functions
        /// <summary>
        /// Deserialises the specified XML.
        /// </summary>
        /// <param name="reader">The XmlReader supplying the data.</param>
        /// <param name="log">Logging.</param>
        private void Deserialise(XmlReader reader, ILog log)
        {
            if (reader == null)
            {
                throw new SmartArgumentNullException(() => reader);
            }

            if (log == null)
            {
                throw new SmartArgumentNullException(() => log);
            }

            // Line and position are captured up front so every warning and the wrapped exception
            // point at the element's start tag.
            IXmlLineInfo lineInfo = reader as IXmlLineInfo;
            int line = lineInfo.LineNumber;
            int linePos = lineInfo.LinePosition;

            try
            {
                // These should be empty (we're favouring attributes).
                if (!reader.IsEmptyElement)
                {
                    string msg = StringTable.BoolTunableInnerXmlError;
                    log.Warning(msg, line, linePos);
                }

                // More than one attribute only logs a warning; any extra attributes are otherwise
                // ignored.
                if (reader.AttributeCount > 1)
                {
                    log.Warning(StringTable.BooleanAttributeCountError, line, linePos);
                }

                string attr = reader.GetAttribute("value");
                if (attr == null)
                {
                    log.Warning(StringTable.BooleanTunableValueMissingError, line, linePos);
                }
                else
                {
                    // The member's InitialValue is passed as the fallback, and result.Value is
                    // stored without checking Success, so a failed parse logs no warning of its
                    // own.
                    bool initial = this.BoolMember.InitialValue;
                    TryResult<bool> result = attr.TryTo<bool>(initial);
                    _value = result.Value;
                }
            }
            catch (Exception ex)
            {
                string msg = StringTable.BooleanTunableDeserialiseError;
                // Any exception in the block is rethrown as a MetadataException with the captured
                // location and the original message, and reader.Skip is then not reached.
                throw new MetadataException(msg, line, linePos, ex.Message);
            }

            // Moves past the whole element so the caller's reader continues at the next node.
            reader.Skip();
        }

        /// <summary>
        /// Called whenever the value of a tunable that this one is inheriting from changes.
        /// </summary>
        private void OnInheritedValueChanged(object sender, PropertyChangedEventArgs e)
        {
            // Local changes win: once HasDefaultValue is false, parent changes are ignored.
            if (!this.HasDefaultValue)
            {
                return;
            }

            BoolTunable parent = this.InheritanceParent as BoolTunable;
            if (parent != null)
            {
                _value = parent.Value;
                this.NotifyPropertyChanged("Value");
            }
        }
        #endregion
    } // BoolTunable
} // Metadata.Model
