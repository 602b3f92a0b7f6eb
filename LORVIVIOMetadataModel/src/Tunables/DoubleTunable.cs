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
    /// Represents a tunable inside a model tunable structure that has a double type.
    /// </summary>
    public class DoubleTunable : TunableBase
    {
        #region Fields

        private double _value;

        #endregion

        #region Constructors

        /// <summary>
        /// Initialises a new instance of the <see cref="DoubleTunable"/> class.
        /// </summary>
        /// <param name="member"></param>
        /// <param name="parent"></param>
        public DoubleTunable(DoubleMember member, ITunableParent parent)
            : base(member, parent)
        {
            _value = member.InitialValue;
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="DoubleTunable"/> class.
        /// </summary>
        /// <param name="other"></param>
        /// <param name="parent"></param>
        public DoubleTunable(DoubleTunable other, ITunableParent parent)
            : base(other, parent)
        {
            _value = other._value;
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="DoubleTunable"/> class.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="member"></param>
        /// <param name="parent"></param>
        /// <param name="log"></param>
        public DoubleTunable(XmlReader reader, DoubleMember member, ITunableParent parent, ILog log)
            : base(reader, member, parent)
        {
            this._value = member.InitialValue;
            this.Deserialise(reader, log);
        }

        #endregion

        #region Properties

        public DoubleMember DoubleMember
        {
            get { return this.Member as DoubleMember ?? new DoubleMember(this.TunableStructure.Definition); }
        }

        /// <summary>
        /// Gets or sets the value of this tunable.
        /// </summary>
        public double Value
        {
            get { return _value; }
            set { SetProperty(ref _value, value, "Value"); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Creates a deep clone of this double tunable.
        /// </summary>
        /// <returns>
        /// A copy of this instance.
        /// </returns>
        public DoubleTunable Clone()
        {
            return new DoubleTunable(this, TunableStructure);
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
            return EqualByValue(other as DoubleTunable);
        }

        /// <summary>
        /// Checks whether this tunable is equal to another specified by value.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool EqualByValue(DoubleTunable other)
        {
            if (other == null)
            {
                return false;
            }
            return (Value == other.Value);
        }

        /// <summary>
        /// Provides the strongly-typed implementation of System.IEqualityComparer Of <see cref="LORVIVIO.Metadata.Model.Tunables.DoubleTunable"/>.Equals(<see cref="LORVIVIO.Metadata.Model.Tunables.DoubleTunable"/>, <see cref="LORVIVIO.Metadata.Model.Tunables.DoubleTunable"/>) to indicate whether the specified objects are equal.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(DoubleTunable other)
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
            return Equals(other as DoubleTunable);
        }

        public string GetScalarRepresentation()
        {
            return GetScalarRepresentation(Value);
        }

        /// <summary>
        /// Resets the value of this double tunable to it's definition
        /// default value.
        /// </summary>
        public override void ResetValueToDefaultCore()
        {
            DoubleTunable inherited = InheritanceParent as DoubleTunable;
            if (inherited != null)
            {
                Value = inherited.Value;
                return;
            }

            Value = DoubleMember.InitialValue;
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

            writer.WriteAttributeString("value", this.GetScalarRepresentation());
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            return this.GetScalarRepresentation(Value);
        }

        /// <summary>
        /// Validates the data stored on this tunable.
        /// </summary>
        /// <param name="recursive"></param>
        /// <returns></returns>
        public override ValidationResult Validate(bool recursive)
        {
            ValidationResult result = new ValidationResult();
            if (Value > DoubleMember.Maximum)
            {
                string value = Value.ToStringInvariant();
                string maximum = DoubleMember.Maximum.ToStringInvariant();
                string error = (LORVIVIO.Metadata.Model.Resources.StringTable.GreaterThanMaximum.FormatInvariant(value, maximum));
                result.AddError("Value", error);
            }

            if (Value < DoubleMember.Minimum)
            {
                string value = Value.ToStringInvariant();
                string minimum = DoubleMember.Minimum.ToStringInvariant();
                string error = (LORVIVIO.Metadata.Model.Resources.StringTable.LessThanMinimum.FormatInvariant(value, minimum));
                result.AddError("Value", error);
            }

            return result;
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

            DoubleTunable parent = newValue as DoubleTunable;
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
                    log.Warning(warning, "double", line, linePos);
                }

                if (reader.AttributeCount > 1)
                {
                    log.Warning(LORVIVIO.Metadata.Model.Resources.StringTable.DoubleAttributeCountError, line, linePos);
                }

                String value = reader.GetAttribute("value");
                if (value == null)
                {
                    log.Warning(LORVIVIO.Metadata.Model.Resources.StringTable.DoubleTunableValueMissingError, line, linePos);
                }
                else
                {
                    double defaultValue = DoubleMember.InitialValue;
                    TryResult<double> tryResult = Dictionary.TryTo<double>(value, defaultValue);
                    _value = tryResult.Value;
                }
            }
            catch (System.Exception ex)
            {
                String error = LORVIVIO.Metadata.Model.Resources.StringTable.DoubleTunableDeserialiseError;
                throw new MetadataException(error, line, linePos, ex.Message);
            }

            reader.Skip();
        }

        private string GetScalarRepresentation(double value)
        {
            if (DoubleMember.HighPrecision)
            {
                return value.ToStringInvariant("F9");
            }
            else
            {
                return value.ToStringInvariant("F6");
            }
        }

        /// <summary>
        /// Called when the inherited double value has changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnInheritedValueChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!HasDefaultValue)
            {
                return;
            }
            DoubleTunable inherited = InheritanceParent as DoubleTunable;
            if (inherited != null)
            {
                _value = inherited.Value;
                NotifyPropertyChanged("Value");
            }
        }
        #endregion
    }

} // LORVIVIO.Metadata.Model.Tunables namespace
