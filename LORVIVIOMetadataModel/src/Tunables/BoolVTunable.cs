using System;
using System.ComponentModel;
using System.Linq;
using System.Collections.Generic;
using System.Xml;
using LORVIVIO.Base;
using LORVIVIO.Base.Logging;
using LORVIVIO.Editor;
using LORVIVIO.Editor.Model;
using LORVIVIO.Metadata.Model.Definitions.Members;
using LORVIVIO.Metadata.Model.Resources;
using LORVIVIO.Metadata.Model.Tunables;
using LORVIVIO.Metadata.Model.Definitions;

namespace LORVIVIO.Metadata.Model.Tunables
{
    /// <summary>
    /// Represents a tunable inside a model tunable structure that has a boolvector type.
    /// </summary>
    public class BoolVTunable : TunableBase
    {
        #region Fields

        private bool _value;

        #endregion

        #region Constructor(s)

        /// <summary>
        /// Initialises a new instance of the <see cref="BoolVTunable"/> class.
        /// </summary>
        /// <param name="member"></param>
        /// <param name="parent"></param>
        public BoolVTunable(BoolVMember member,
            ITunableParent parent)
            : base(member, parent)
        {
            _value = member.InitialValue;
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="BoolVTunable"/> class.
        /// </summary>
        /// <param name="other"></param>
        /// <param name="parent"></param>
        public BoolVTunable(BoolVTunable other, ITunableParent parent)
            : base(other, parent)
        {
            _value = other._value;
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="BoolVTunable"/> class using the specified xml
        /// reader.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="member"></param>
        /// <param name="log"></param>
        public BoolVTunable(XmlReader reader, BoolVMember member, ITunableParent parent, ILog log)
            : base(reader, member, parent)
        {
            this._value = member.InitialValue;
            this.Deserialise(reader, log);
        }

        #endregion

        #region Properties

        public BoolVMember BoolVMember
        {
            get { return this.Member as BoolVMember ?? new BoolVMember(this.TunableStructure.Definition); }
        }

        /// <summary>
        /// Gets or sets the value of this tunable.
        /// </summary>
        public bool Value
        {
            get { return _value; }
            set { SetProperty(ref _value, value, "Value"); }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Creates a deep clone of this bool vector tunable.
        /// </summary>
        /// <returns>
        /// A copy of this instance.
        /// </returns>
        public BoolVTunable Clone()
        {
            return new BoolVTunable(this, this.TunableStructure);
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
            return this.EqualByValue(other as BoolVTunable);
        }

        /// <summary>
        /// Checks whether this tunable is equal to another specified by value.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool EqualByValue(BoolVTunable other)
        {
            if (other == null)
            {
                return false;
            }
            return (this.Value == other.Value);
        }

        /// <summary>
        /// Provides the strongly-typed implementation of System.IEqualityComparer Of <see cref="LORVIVIO.Metadata.Model.Tunables.BoolVTunable"/>.Equals(<see cref="LORVIVIO.Metadata.Model.Tunables.BoolVTunable"/>, <see cref="LORVIVIO.Metadata.Model.Tunables.BoolVTunable"/>) to indicate whether the specified objects are equal.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(BoolVTunable other)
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
            return this.Equals(other as BoolVTunable);
        }

        /// <summary>
        /// Resets the value of this bool vector tunable to it's definition
        /// default value.
        /// </summary>
        public override void ResetValueToDefaultCore()
        {
            BoolVTunable inherited = InheritanceParent as BoolVTunable;
            if (inherited != null)
            {
                Value = inherited.Value;
                return;
            }

            Value = BoolVMember.InitialValue;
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

            writer.WriteAttributeString("value", this.Value.ToString());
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

            BoolVTunable parent = newValue as BoolVTunable;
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

        private void Deserialise(XmlReader reader, ILog log)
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
                if (!reader.IsEmptyElement)
                {
                    String warning = StringTable.BoolTunableInnerXmlError;
                    log.Warning(warning, line, linePos);
                }

                if (reader.AttributeCount > 1)
                {
                    log.Warning(StringTable.BooleanAttributeCountError, line, linePos);
                }

                String value = reader.GetAttribute("value");
                if (value == null)
                {
                    log.Warning(StringTable.BooleanTunableValueMissingError, line, linePos);
                }
                else
                {
                    bool defaultValue = BoolVMember.InitialValue;
                    TryResult<bool> tryResult = Dictionary.TryTo<bool>(value, defaultValue);
                    _value = tryResult.Value;
                }
            }
            catch (System.Exception ex)
            {
                String error = StringTable.BooleanTunableDeserialiseError;
                throw new MetadataException(error, line, linePos, ex.Message);
            }

            reader.Skip();
        }

        /// <summary>
        /// Called when the inherited boolv value has changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnInheritedValueChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (!HasDefaultValue)
            {
                return;
            }

            BoolVTunable inherited = InheritanceParent as BoolVTunable;
            if (inherited != null)
            {
                _value = inherited.Value;
                NotifyPropertyChanged("Value");
            }
        }
        #endregion
    }

} // LORVIVIO.Metadata.Model.Tunables namespace
