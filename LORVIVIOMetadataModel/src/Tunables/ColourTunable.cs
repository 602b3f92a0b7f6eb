using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using LORVIVIO.Base;
using LORVIVIO.Base.Extensions;
using LORVIVIO.Base.Logging;
using LORVIVIO.Editor;
using LORVIVIO.Editor.Model;
using LORVIVIO.Metadata.Model.Definitions;
using LORVIVIO.Metadata.Model.Definitions.Members;
using LORVIVIO.Metadata.Model.Tunables;

namespace LORVIVIO.Metadata.Model.Tunables
{
    /// <summary>
    /// Represents a tunable inside a model tunable structure that has a colour type.
    /// </summary>
    public class ColourTunable : TunableBase
    {
        #region Fields

        private int _value;

        #endregion

        #region Constructor(s)

        /// <summary>
        /// Initialises a new instance of the <see cref="T:ColourTunable"/> class.
        /// </summary>
        public ColourTunable(ColourMember member, ITunableParent parent)
            : base(member, parent)
        {
            this._value = ColourMember.InitialValue;
        }

        public ColourTunable(ColourTunable other, ITunableParent parent)
            : base(other, parent)
        {
            this._value = other._value;
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="T:ColourTunable"/> class using the specified xml
        /// reader.
        /// </summary>
        /// <param name="reader"></param>
        public ColourTunable(XmlReader reader, ColourMember member, ITunableParent parent, ILog log)
            : base(reader, member, parent)
        {
            this._value = ColourMember.InitialValue;
            this.Deserialise(reader, log);
        }

        #endregion

        #region Properties

        public ColourMember ColourMember
        {
            get { return this.Member as ColourMember ?? new ColourMember(this.TunableStructure.Definition); }
        }
        /// <summary>
        /// Gets or sets the value of this tunable.
        /// </summary>
        public int Value
        {
            get
            {
                return this._value;
            }

            set
            {
                SetProperty(ref _value, value, "Value");
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Creates a deep clone of this colour tunable.
        /// </summary>
        /// <returns>
        /// A copy of this instance.
        /// </returns>
        public ColourTunable Clone()
        {
            return new ColourTunable(this, TunableStructure);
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
            return this.EqualByValue(other as ColourTunable);
        }

        /// <summary>
        /// Checks whether this tunable is equal to another specified by value.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool EqualByValue(ColourTunable other)
        {
            if (other == null)
            {
                return false;
            }
            return (this.Value == other.Value);
        }

        /// <summary>
        /// Provides the strongly-typed implementation of System.IEqualityComparer Of <see cref="LORVIVIO.Metadata.Model.Tunables.ColourTunable"/>.Equals(<see cref="LORVIVIO.Metadata.Model.Tunables.ColourTunable"/>, <see cref="LORVIVIO.Metadata.Model.Tunables.ColourTunable"/>) to indicate whether the specified objects are equal.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(ColourTunable other)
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
            return this.Equals(other as ColourTunable);
        }

        /// <summary>
        /// Resets the value of this colour tunable to it's definition
        /// default value.
        /// </summary>
        public override void ResetValueToDefaultCore()
        {
            ColourTunable inherited = InheritanceParent as ColourTunable;
            if (inherited != null)
            {
                Value = inherited.Value;
                return;
            }

            Value = ColourMember.InitialValue;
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

            writer.WriteAttributeString("value", this.Value.ToStringInvariant());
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

            ColourTunable parent = newValue as ColourTunable;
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
                    String warning = LORVIVIO.Metadata.Model.Resources.StringTable.TunableInnerXmlError;
                    log.Warning(warning, "colour", line, linePos);
                }

                if (reader.AttributeCount > 1)
                {
                    log.Warning(LORVIVIO.Metadata.Model.Resources.StringTable.ColourAttributeCountError, line, linePos);
                }

                String value = reader.GetAttribute("value");
                if (value == null)
                {
                    log.Warning(LORVIVIO.Metadata.Model.Resources.StringTable.ColourTunableValueMissingError, line, linePos);
                }
                else
                {
                    TryResult<int> tryResult = Dictionary.TryTo<int>(value, this._value);
                    _value = tryResult.Value;
                }
            }
            catch (Exception ex)
            {
                String error = LORVIVIO.Metadata.Model.Resources.StringTable.ColourTunableDeserialiseError;
                throw new MetadataException(error, line, linePos, ex.Message);
            }

            reader.Skip();
        }

        private string GetStringRepresentation(int value)
        {
            return value.ToStringInvariant();
        }

        /// <summary>
        /// Called when the inherited colour value has changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnInheritedValueChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!HasDefaultValue)
            {
                return;
            }

            ColourTunable inherited = InheritanceParent as ColourTunable;
            if (inherited != null)
            {
                _value = inherited.Value;
                NotifyPropertyChanged("Value");
            }
        }
        #endregion
    }

} // LORVIVIO.Metadata.Model.Tunables namespace
