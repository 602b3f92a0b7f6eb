/*
 * Holds a four-component float vector tunable in a fixed four-element array, seeded from the
 * member's initial values, from explicit components, from another instance or from XML attributes
 * read after the defaults are applied. W, X, Y and Z read and write that array, with W in the last
 * slot, and the setters go through the base SetProperty. Serialise and ToString emit the
 * components in x, y, z, w order with six or nine decimals, depending on the member's
 * HighPrecision. Once an inheritance parent is attached, the parent's four change events update
 * this tunable while it still has its default value. Validate checks every component against one
 * shared minimum and maximum.
 */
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
using LORVIVIO.Metadata.Model.Definitions.Members;
using LORVIVIO.Metadata.Model.Resources;

namespace LORVIVIO.Metadata.Model.Tunables
{
    /// <summary>
    /// Contains methods for parsing parCodeGen xml that have been serialised to a
    /// .meta file.
    /// </summary>
    public class Vector4Tunable : TunableBase
    {
        #region Fields
        /// <summary>
        /// The list of components.
        /// </summary>
        private float[] _values;
        #endregion

        #region Constructors
        /// <summary>
        /// Initialises a new instance of the <see cref="Vector4Tunable"/> class.
        /// </summary>
        public Vector4Tunable(Vector4Member member, ITunableParent parent)
            : base(member, parent)
        {
            // The array is always four long; InitialValue is copied up to the shorter length, so
            // {1, 2, 3} gives (1, 2, 3, 0) and extra elements are ignored.
            _values = new float[4];
            float[] defaultValues = member.InitialValue;
            for (int n = 0; n < defaultValues.Length && n < _values.Length; ++n)
            {
                _values[n] = defaultValues[n];
            }
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="Vector4Tunable"/> class.
        /// </summary>
        public Vector4Tunable(Vector4Member member, ITunableParent parent, float[] components)
            : base(member, parent)
        {
            // The length must be exactly four; a three- or five-element array throws instead of
            // being padded or truncated.
            if (components.Length != 4)
            {
                throw new ArgumentException("Need to have 4 components to initialise a 4d-vector", "components");
            }

            // The elements are copied into a new array, so the caller can reuse or change its
            // array without affecting this tunable.
            _values = new float[4];
            for (int n = 0; n < 4; ++n)
            {
                _values[n] = components[n];
            }
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="Vector4Tunable"/> class.
        /// </summary>
        public Vector4Tunable(Vector4Tunable other, ITunableParent parent)
            : base(other, parent)
        {
            // A separate array keeps the copy independent of the source; setting W on the clone
            // leaves the original's W unchanged.
            _values = new float[4];
            for (int n = 0; n < other._values.Length && n < _values.Length; ++n)
            {
                _values[n] = other._values[n];
            }
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="Vector4Tunable"/> class.
        /// </summary>
        public Vector4Tunable(XmlReader reader, Vector4Member member, ITunableParent parent, ILog log)
            : base(reader, member, parent)
        {
            // Defaults are applied before Deserialise, so any of x, y, z or w absent from the XML
            // keeps the member's initial value.
            _values = new float[4];
            float[] defaultValues = member.InitialValue;
            for (int n = 0; n < defaultValues.Length && n < _values.Length; ++n)
            {
                _values[n] = defaultValues[n];
            }

            Deserialise(reader, log);
        }
        #endregion

        #region Properties
        /// <summary>
        /// We know that the member is a vector4member so just now no need to go through the
        /// owner.
        /// </summary>
        public Vector4Member Vector4Member
        {
            get
            {
                // When Member is not a Vector4Member, a new Vector4Member is built from the
                // structure's definition on every call to this getter.
                Vector4Member vectorMember = this.Member as Vector4Member;
                if (vectorMember != null)
                {
                    return vectorMember;
                }

                return new Vector4Member(this.TunableStructure.Definition);
            }
        }

        /// <summary>
        /// W is stored in slot 3, although it is declared before X; every array index, serialised
        /// attribute and validation name follows x, y, z, w order.
        /// </summary>
        public float W
        {
            get { return _values[3]; }
            set { SetProperty(ref _values[3], value, "W"); }
        }

        /// <summary>
        /// X is stored in slot 0; the setter hands that element by reference to SetProperty, so it
        /// is updated in place.
        /// </summary>
        public float X
        {
            get { return _values[0]; }
            set { SetProperty(ref _values[0], value, "X"); }
        }

        /// <summary>
        /// Y is stored in slot 1.
        /// </summary>
        public float Y
        {
            get { return _values[1]; }
            set { SetProperty(ref _values[1], value, "Y"); }
        }

        /// <summary>
        /// Z is stored in slot 2.
        /// </summary>
        public float Z
        {
            get { return _values[2]; }
            set { SetProperty(ref _values[2], value, "Z"); }
        }
        #endregion

        #region Methods
        #region Equals / Clone Methods
        /// <summary>
        /// Clone this instance.
        /// </summary>
        public Vector4Tunable Clone()
        {
            // The clone gets this instance's TunableStructure as its parent, and the copy
            // constructor gives it its own component array.
            return new Vector4Tunable(this, this.TunableStructure);
        }

        /// <summary>
        /// Same result as Clone, returned as object.
        /// </summary>
        public override object DeepClone()
        {
            return this.Clone();
        }

        /// <summary>
        /// The as-cast yields null for any other tunable type, so a Vector3Tunable argument
        /// compares false.
        /// </summary>
        public override bool EqualByValue(ITunable other)
        {
            return this.EqualByValue(other as Vector4Tunable);
        }

        /// <summary>
        /// All four components must match exactly as floats, checked W first; the order only
        /// decides where the comparison stops, not the result, and a NaN component always makes it
        /// false.
        /// </summary>
        public bool EqualByValue(Vector4Tunable other)
        {
            if (other == null)
            {
                return false;
            }

            if (this.W != other.W)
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

            if (this.Z != other.Z)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Equality here is reference identity; two tunables holding (1, 2, 3, 4) are different
        /// objects and unequal, while EqualByValue treats them as equal.
        /// </summary>
        public bool Equals(Vector4Tunable other)
        {
            if (other == null)
            {
                return false;
            }

            return object.ReferenceEquals(other, this);
        }

        /// <summary>
        /// Non-Vector4Tunable arguments become null and compare false.
        /// </summary>
        public override bool Equals(ITunable other)
        {
            return this.Equals(other as Vector4Tunable);
        }
        #endregion

        public override void ResetValueToDefaultCore()
        {
            // A Vector4Tunable inheritance parent wins over the member's initial values; the four
            // components are assigned through their setters one at a time.
            Vector4Tunable vectorParent = this.InheritanceParent as Vector4Tunable;
            if (vectorParent != null)
            {
                this.X = vectorParent.X;
                this.Y = vectorParent.Y;
                this.Z = vectorParent.Z;
                this.W = vectorParent.W;
                return;
            }

            // InitialValue is indexed directly at 0 to 3, so it needs at least four elements here,
            // unlike the constructors, which accept a shorter array.
            float[] initialValues = this.Vector4Member.InitialValue;
            this.X = initialValues[0];
            this.Y = initialValues[1];
            this.Z = initialValues[2];
            this.W = initialValues[3];
        }

        /// <summary>
        /// Only attributes are written, so the caller must already have an element start tag open
        /// on the writer and close it afterwards.
        /// </summary>
        public override void Serialise(XmlWriter writer, bool serialiseDefaultTunables)
        {
            if (writer == null)
            {
                throw new SmartArgumentNullException(() => writer);
            }

            // The attribute names x, y, z and w match those Deserialise looks for, so saved output
            // loads back into the same slots.
            writer.WriteAttributeString("x", this.GetScalarRepresentation(this.X));
            writer.WriteAttributeString("y", this.GetScalarRepresentation(this.Y));
            writer.WriteAttributeString("z", this.GetScalarRepresentation(this.Z));
            writer.WriteAttributeString("w", this.GetScalarRepresentation(this.W));
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Components are space-separated in x, y, z, w order; at standard precision (0, 1, 0,
            // 1) becomes "0.000000 1.000000 0.000000 1.000000".
            List<String> valueStrings = new List<string>();
            valueStrings.Add(this.GetScalarRepresentation(this.X));
            valueStrings.Add(this.GetScalarRepresentation(this.Y));
            valueStrings.Add(this.GetScalarRepresentation(this.Z));
            valueStrings.Add(this.GetScalarRepresentation(this.W));
            return String.Join(" ", valueStrings);
        }

        /// <summary>
        /// Every component is checked against the same member Minimum and Maximum, and any error is
        /// recorded under that component's name.
        /// </summary>
        public override ValidationResult Validate(bool recursive)
        {
            ValidationResult result = new ValidationResult();
            string[] componentNames = { "X", "Y", "Z", "W" };
            string maximumStr = Vector4Member.Maximum.ToStringInvariant();
            string minimumStr = Vector4Member.Minimum.ToStringInvariant();
            float maximum = this.Vector4Member.Maximum;
            float minimum = this.Vector4Member.Minimum;
            string greaterThanMaximumFormat = StringTable.GreaterThanMaximum;
            string lessThanMinimumFormat = StringTable.LessThanMinimum;
            // With a minimum of -1 and a maximum of 1, the values (0, 2, 0, -5) give a
            // greater-than error on Y and a less-than error on W; NaN passes both tests.
            for (int n = 0; n < _values.Length; n++)
            {
                if (_values[n] > maximum)
                {
                    string valueStr = _values[n].ToStringInvariant();
                    string error = greaterThanMaximumFormat.FormatInvariant(valueStr, maximumStr);
                    result.AddError(componentNames[n], error);
                }
                if (_values[n] < minimum)
                {
                    string valueStr = _values[n].ToStringInvariant();
                    string error = lessThanMinimumFormat.FormatInvariant(valueStr, minimumStr);
                    result.AddError(componentNames[n], error);
                }
            }

            return result;
        }

        protected override void InheritanceParentChanged(ITunable oldValue, ITunable newValue)
        {
            string[] properties = new string[] { "X", "Y", "Z", "W" };
            // Handlers on the previous parent are removed first, so its later edits stop flowing
            // into this tunable.
            if (oldValue != null)
            {
                foreach (string property in properties)
                {
                    PropertyChangedEventManager.RemoveHandler(
                        oldValue, this.OnInheritedValueChanged, property);
                }
            }

            // A null new parent only detaches; the current component values are kept.
            if (newValue == null)
            {
                return;
            }

            Vector4Tunable parent = newValue as Vector4Tunable;
            // Any other tunable type is rejected, after the old parent's handlers have already
            // been removed.
            if (parent == null)
            {
                throw new NotSupportedException("Only the smae type can be an inheritance parent.");
            }

            foreach (string property in properties)
            {
                // The WPF weak-event manager is used for the subscription, so it does not by
                // itself keep this child alive through the parent.
                PropertyChangedEventManager.AddHandler(parent, this.OnInheritedValueChanged, property);
            }

            // Only a tunable still at its default copies the new parent's four values; the array
            // is written directly, bypassing the setters, and four notifications are raised
            // afterwards.
            if (HasDefaultValue)
            {
                _values[0] = parent.X;
                _values[1] = parent.Y;
                _values[2] = parent.Z;
                _values[3] = parent.W;

                foreach (string property in properties)
                {
                    this.NotifyPropertyChanged(property);
                }
            }
        }
        #endregion

        #region Helper Methods
        /// <summary>
        /// Loads the vector components from the metadata file using the specified reader.
        /// </summary>
        private void Deserialise(XmlReader reader, ILog log)
        {
            // A null reader leaves the defaults in place and advances nothing.
            if (reader == null)
            {
                return;
            }

            // The position is captured once, before the reader moves to the attributes, so all
            // warnings point at the element itself.
            IXmlLineInfo info = reader as IXmlLineInfo;
            string lineNumber = info.LineNumber.ToStringInvariant();
            string linePosition = info.LinePosition.ToStringInvariant();

            try
            {
                // Counts recognised attributes, including ones that failed to parse; an element
                // with x, y and z but no w gives 3, which differs from Dimension and logs the
                // missing-data warning.
                int completedCount = 0;
                for (int n = 0; n < reader.AttributeCount; ++n)
                {
                    reader.MoveToAttribute(n);
                    string name = reader.LocalName;
                    string value = reader.Value;
                    if (String.Equals(name, "x"))
                    {
                        TryResult<Single> result = Dictionary.TryTo<Single>(value, _values[0]);
                        if (!result.Success)
                        {
                            string message = StringTable.VectorAttributeParseError;
                            log.Warning(message, "x", value, lineNumber, linePosition);
                        }

                        _values[0] = result.Value;
                        ++completedCount;
                    }
                    else if (String.Equals(name, "y"))
                    {
                        TryResult<Single> result = Dictionary.TryTo<Single>(value, _values[1]);
                        if (!result.Success)
                        {
                            string message = StringTable.VectorAttributeParseError;
                            log.Warning(message, "y", value, lineNumber, linePosition);
                        }

                        _values[1] = result.Value;
                        ++completedCount;
                    }
                    else if (String.Equals(name, "z"))
                    {
                        TryResult<Single> result = Dictionary.TryTo<Single>(value, _values[2]);
                        if (!result.Success)
                        {
                            string message = StringTable.VectorAttributeParseError;
                            log.Warning(message, "z", value, lineNumber, linePosition);
                        }

                        _values[2] = result.Value;
                        ++completedCount;
                    }
                    else if (String.Equals(name, "w"))
                    {
                        // As for the other components, the current W is passed to TryTo, and the
                        // result is stored and counted even when parsing fails and a warning is
                        // logged.
                        TryResult<Single> result = Dictionary.TryTo<Single>(value, _values[3]);
                        if (!result.Success)
                        {
                            string message = StringTable.VectorAttributeParseError;
                            log.Warning(message, "w", value, lineNumber, linePosition);
                        }

                        _values[3] = result.Value;
                        ++completedCount;
                    }
                    else
                    {
                        // An unrecognised attribute is only logged, and the remaining attributes
                        // are still read.
                        string message = StringTable.Vector4dUnrecognisedAttributeError;
                        log.Warning(message, lineNumber, linePosition);
                    }
                }

                // The count is compared with the member's Dimension rather than with a fixed four.
                if (completedCount != Vector4Member.Dimension)
                {
                    string message = StringTable.Vector4dTunableDataMissingError;
                    log.Warning(message, lineNumber, linePosition);
                }
            }
            catch (Exception ex)
            {
                // Any exception in the loop, including one raised while logging, is rethrown as a
                // MetadataException carrying the element position and the original message.
                string message = StringTable.Vector4dTunableDeserialiseError;
                throw new MetadataException(message, lineNumber, linePosition, ex.Message);
            }
            
            // Reached only when the try block completes, so on failure the exception propagates
            // before the reader is advanced.
            reader.Skip();
        }

        /// <summary>
        /// HighPrecision selects nine decimal places instead of six: 0.25 becomes "0.250000000"
        /// rather than "0.250000".
        /// </summary>
        string GetScalarRepresentation(float value)
        {
            if (Vector4Member.HighPrecision)
            {
                return value.ToStringInvariant("F9");
            }
            else
            {
                return value.ToStringInvariant("F6");
            }
        }

        /// <summary>
        /// The handler ignores which property changed and copies all four components, raising four
        /// notifications; once this tunable no longer has its default value, it does nothing.
        /// </summary>
        private void OnInheritedValueChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (!HasDefaultValue)
            {
                return;
            }

            Vector4Tunable other = this.InheritanceParent as Vector4Tunable;
            if (other != null)
            {
                _values[0] = other.X;
                this.NotifyPropertyChanged("X");

                _values[1] = other.Y;
                this.NotifyPropertyChanged("Y");

                _values[2] = other.Z;
                this.NotifyPropertyChanged("Z");

                _values[3] = other.W;
                this.NotifyPropertyChanged("W");
            }
        }
        #endregion
    }

} // LORVIVIO.Metadata.Model.Tunables namespace
