using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using LORVIVIO.Base;
using LORVIVIO.Base.Logging;
using LORVIVIO.Editor;
using LORVIVIO.Editor.Model;
using LORVIVIO.Metadata.Model.Definitions;
using LORVIVIO.Metadata.Model.Definitions.Members;
using LORVIVIO.Metadata.Model.Tunables;

namespace LORVIVIO.Metadata.Model.Tunables
{
    /// <summary>
    /// Represents a tunable inside a model tunable structure that has a enum type.
    /// </summary>
    public class EnumTunable : TunableBase
    {
        #region Fields

        private string _value;

        #endregion

        #region Constructors

        /// <summary>
        /// Initialises a new instance of the <see cref="EnumTunable"/> class.
        /// </summary>
        /// <param name="member"></param>
        /// <param name="parent"></param>
        public EnumTunable(EnumMember member, ITunableParent parent)
            : base(member, parent)
        {
            _value = (member.InitialValue != null ? member.InitialValue.Name : null);
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="EnumTunable"/> class.
        /// </summary>
        /// <param name="other"></param>
        /// <param name="parent"></param>
        public EnumTunable(EnumTunable other, ITunableParent parent)
            : base(other, parent)
        {
            _value = other._value;
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="EnumTunable"/> class.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="member"></param>
        /// <param name="parent"></param>
        /// <param name="log"></param>
        public EnumTunable(XmlReader reader, EnumMember member, ITunableParent parent, ILog log)
            : base(reader, member, parent)
        {
            _value = (member.InitialValue != null ? member.InitialValue.Name : null);
            Deserialise(reader, log);
        }

        #endregion

        #region Properties

        public EnumMember EnumMember
        {
            get { return this.Member as EnumMember ?? new EnumMember(this.TunableStructure.Definition); }
        }

        /// <summary>
        /// Gets or sets the value of this tunable.
        /// </summary>
        public string Value
        {
            get { return this._value; }
            set { SetProperty(ref _value, value, "Value"); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Creates an xml element with the specified name and value.
        /// </summary>
        /// <returns>
        /// The new xml element.
        /// </returns>
        public static XElement CreateXElement(string elemName, string value)
        {
            return new XElement(elemName, value);
        }

        /// <summary>
        /// Creates a deep clone of this enum tunable.
        /// </summary>
        /// <returns>
        /// A copy of this instance.
        /// </returns>
        public EnumTunable Clone()
        {
            return new EnumTunable(this, TunableStructure);
        }

        /// <summary>
        /// Creates an object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public override object DeepClone()
        {
            return Clone();
        }

        /// <summary>
        /// Checks whether this tunable is equal to another specified by value.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public override bool EqualByValue(ITunable other)
        {
            return EqualByValue(other as EnumTunable);
        }

        /// <summary>
        /// Checks whether this tunable is equal to another specified by value.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool EqualByValue(EnumTunable other)
        {
            if (other == null)
            {
                return false;
            }
            return (this.Value == other.Value);
        }

        /// <summary>
        /// Provides the strongly-typed implementation of System.IEqualityComparer Of <see cref="LORVIVIO.Metadata.Model.Tunables.EnumTunable"/>.Equals(<see cref="LORVIVIO.Metadata.Model.Tunables.EnumTunable"/>, <see cref="LORVIVIO.Metadata.Model.Tunables.EnumTunable"/>) to indicate whether the specified objects are equal.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(EnumTunable other)
        {
            if (other == null)
            {
                return false;
            }
            return ReferenceEquals(other, this);
        }

        /// <summary>
        /// Returns a value indicating whether this object instance is equal to the provided object.
        /// </summary>
        /// <param name="other"></param>
        /// <returns>
        /// True if the specified object is equal to this object instance; otherwise,false.
        /// </returns>
        public override bool Equals(ITunable other)
        {
            return this.Equals(other as EnumTunable);
        }
        /// <summary>
        /// Resets the value of this enum tunable back to it's definition
        /// default value.
        /// </summary>
        public override void ResetValueToDefaultCore()
        {
            EnumTunable inherited = InheritanceParent as EnumTunable;
            if (inherited != null)
            {
                this.Value = inherited.Value;
                return;
            }

            if (EnumMember.InitialValue != null)
            {
                this.Value = EnumMember.InitialValue.Name;
                return;
            }

            this.Value = null;
        }

        /// <summary>
        /// Serialises this tunable object instance
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="serialiseDefaultTunables"></param>
        public override void Serialise(XmlWriter writer, bool serialiseDefaultTunables)
        {
            if (writer == null)
            {
                throw new SmartArgumentNullException(() => writer);
            }

            writer.WriteString(this.Value);
        }
        #endregion

        #region Events

        /// <summary>
        /// Called when the inheritance parent for this tunable changes.
        /// </summary>
        /// <param name="oldValue"></param>
        /// <param name="newValue"></param>
        protected override void InheritanceParentChanged(ITunable oldValue, ITunable newValue)
        {
            String propertyName = "Value";
            if (oldValue != null)
            {
                PropertyChangedEventManager.RemoveHandler(oldValue, OnInheritedValueChanged, propertyName);
            }

            if (newValue == null)
            {
                return;
            }

            EnumTunable parent = newValue as EnumTunable;
            if (parent == null)
            {
                throw new NotSupportedException("Only the smae type can be an inheritance parent.");
            }

            PropertyChangedEventManager.AddHandler(parent, OnInheritedValueChanged, propertyName);
            if (HasDefaultValue)
            {
                _value = parent.Value;
                NotifyPropertyChanged(propertyName);
            }
        }

        #endregion

        #region Private Functions
        private void Deserialise(System.Xml.XmlReader reader, ILog log)
        {
            if (reader == null)
            {
                return; // don't want to trigger a property changed.
            }

            IXmlLineInfo lineInfo = reader as IXmlLineInfo;
            int line = lineInfo.LineNumber;
            int linePos = lineInfo.LinePosition;
            try
            {
                if (reader.HasAttributes)
                {
                    log.Warning(LORVIVIO.Metadata.Model.Resources.StringTable.EnumTunableDeserialiseAttributeError, line, linePos);
                }

                if (!reader.IsEmptyElement)
                {
                    _value = reader.ReadElementContentAsString();
                }
                else
                {
                    reader.ReadStartElement();
                }
            }
            catch (System.Exception ex)
            {
                string error = LORVIVIO.Metadata.Model.Resources.StringTable.EnumTunableDeserialiseError;
                throw new MetadataException(error, line, linePos, ex.Message);
            }
        }

        /// <summary>
        /// Called when the inherited enum value has changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnInheritedValueChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!HasDefaultValue)
            {
                return;
            }
            EnumTunable inherited = InheritanceParent as EnumTunable;
            if (inherited != null)
            {
                _value = inherited.Value;
                NotifyPropertyChanged("Value");
            }
        }
        #endregion
    }

} // LORVIVIO.Metadata.Model.Tunables namespace
