/*
 * Holds a four-component float vector tunable in a fixed array indexed X=0, Y=1, Z=2, W=3, and
 * moves it between the XML attributes x, y, z and w and the editor model. Constructors fill the
 * array from the member's initial value, from another instance or from explicit components. The
 * XML constructor fills in defaults first and then lets Deserialise overwrite whatever attributes
 * are present. While the tunable keeps its default value it follows an inheritance parent:
 * InheritanceParentChanged subscribes OnInheritedValueChanged to the parent's component
 * notifications, and that handler copies the parent's four values in. Serialise and ToString share
 * GetScalarRepresentation, so both use the member's precision setting.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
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
    public class Vec4VTunable : TunableBase
    {
        #region Fields
        /// <summary>
        /// Backing store for the four components; X, Y, Z and W read and write fixed slots 0 to 3,
        /// so the array must stay exactly four long.
        /// </summary>
        private float[] _values;
        #endregion // Fields

        #region Constructor(s)
        public Vec4VTunable(Vec4VMember member, ITunableParent parent)
            : base(member, parent)
        {
            _values = new float[4];
            float[] initialValue = member.InitialValue;
            // Copies at most four values; a shorter initial value leaves the rest at zero, so {1,
            // 2} gives X=1, Y=2, Z=0, W=0, and any extra entries are ignored.
            for (int n = 0; (n < initialValue.Length && n < _values.Length); n++)
            {
                _values[n] = initialValue[n];
            }
        }

        public Vec4VTunable(Vec4VMember member, ITunableParent parent, float[] components)
            : base(member, parent)
        {
            // Unlike the other constructors, an explicit component array must match the length
            // exactly rather than being truncated or padded.
            if (components.Length != 4)
            {
                throw new ArgumentException("Need to have 4 components to initialise a 4d-vector", "components");
            }

            _values = new float[4];
            for (int n = 0; n < 4; n++)
            {
                _values[n] = components[n];
            }
        }
        
        public Vec4VTunable(Vec4VTunable other, ITunableParent parent)
            : base(other, parent)
        {
            // A new array is allocated so the copy and the source never share component storage;
            // editing one does not change the other.
            _values = new float[4];
            for (int n = 0; (n < other._values.Length && n < _values.Length); n++)
            {
                _values[n] = other._values[n];
            }
        }

        public Vec4VTunable(XmlReader reader, Vec4VMember member, ITunableParent parent, ILog log)
            : base(reader, member, parent)
        {
            // Defaults go in before parsing so any attribute absent from the XML keeps the
            // member's initial value.
            _values = new float[4];
            float[] initialValues = member.InitialValue;
            for (int n = 0; (n < initialValues.Length && n < _values.Length); n++)
            {
                _values[n] = initialValues[n];
            }

            // Don't let the base deserialise handle the attributes, we want to do it ourselves
            // so we can extract the extra data
            Deserialise(reader, log);
        }
        #endregion // Constructor(s)

        #region Properties
        /// <summary>
        /// The member of the tunable structure this vector is under.
        /// </summary>
        public Vec4VMember Vec4VMember
        {
            get
            {
                // When Member is not a Vec4VMember, a fresh member is built from the structure
                // definition on every read, so settings on that fallback are not kept between
                // calls.
                Vec4VMember member = Member as Vec4VMember;
                if (member != null)
                {
                    return member;
                }

                return new Vec4VMember(this.TunableStructure.Definition);
            }
        }

        public float W
        {
            get { return _values[3]; }
            // Passing the array slot by reference lets SetProperty write the component in place.
            set { SetProperty(ref _values[3], value, "W"); }
        }

        public float X
        {
            get { return _values[0]; }
            set { SetProperty(ref _values[0], value, "X"); }
        }

        public float Y
        {
            get { return _values[1]; }
            set { SetProperty(ref _values[1], value, "Y"); }
        }

        public float Z
        {
            get { return _values[2]; }
            set { SetProperty(ref _values[2], value, "Z"); }
        }
        #endregion // Properties

        #region Methods
        /// <summary>
        /// Creates a clone of the current four dimensional vector tunable.
        /// </summary>
        public Vec4VTunable Clone()
        {
            // The clone is given TunableStructure as its parent, not this instance's parent, and
            // copies the four components through the copy constructor.
            return new Vec4VTunable(this, TunableStructure);
        }

        public override object DeepClone()
        {
            return Clone();
        }

        /// <summary>
        /// Gets a flag indicating whether this instance is equal to the specified other instance based on just instance values.
        /// </summary>
        public override bool EqualByValue(ITunable other)
        {
            // A tunable of another type casts to null, so comparing against it yields false.
            return EqualByValue(other as Vec4VTunable);
        }

        /// <summary>
        /// Gets a flag indicating whether this instance is equal to the specified other instance based on just instance values.
        /// </summary>
        public bool EqualByValue(Vec4VTunable other)
        {
            if (other == null)
            {
                return false;
            }

            // Exact float comparison: a NaN component never equals anything, not even the same
            // NaN, while 0 and -0 compare equal.
            if (W != other.W)
            {
                return false;
            }

            if (X != other.X)
            {
                return false;
            }

            if (Y != other.Y)
            {
                return false;
            }

            if (Z != other.Z)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        public bool Equals(Vec4VTunable other)
        {
            if (other == null)
            {
                return false;
            }

            // Identity, not value: two separate tunables holding the same four components are not
            // Equals; EqualByValue compares components.
            return (ReferenceEquals(other, this));
        }

       public override bool Equals(ITunable other)
        {
            return Equals(other as Vec4VTunable);
        }

        /// <summary>
        /// Resets the value to the inherited value if there is one, or to the member's
        /// initial value if not.
        /// </summary>
        public override void ResetValueToDefaultCore()
        {
            // Prefers the inheritance parent's values; the initial-value branch is used only when
            // there is no parent of this type.
            Vec4VTunable inheritanceParent = InheritanceParent as Vec4VTunable;
            if (inheritanceParent != null)
            {
                // Assigns through the property setters, so each component goes through SetProperty
                // rather than a direct array write.
                X = inheritanceParent.X;
                Y = inheritanceParent.Y;
                Z = inheritanceParent.Z;
                W = inheritanceParent.W;
            }
            else
            {
                // Reads indices 0 to 3 directly, so on this path the member's initial value must
                // hold at least four entries, unlike the constructors, which accept a shorter
                // array.
                float[] initVals = Vec4VMember.InitialValue;
                X = initVals[0];
                Y = initVals[1];
                Z = initVals[2];
                W = initVals[3];
            }
        }

        /// <summary>
        /// Serialises this tunable out to a xml writer.
        /// </summary>
        public override void Serialise(XmlWriter writer, bool serialiseDefaultTunables)
        {
            if (writer == null)
            {
                throw new SmartArgumentNullException(() => writer);
            }

            // Only attributes are written, in x, y, z, w order, matching the names Deserialise
            // recognises.
            writer.WriteAttributeString("x", GetScalarRepresentation(X));
            writer.WriteAttributeString("y", GetScalarRepresentation(Y));
            writer.WriteAttributeString("z", GetScalarRepresentation(Z));
            writer.WriteAttributeString("w", GetScalarRepresentation(W));
        }

        /// <summary>
        /// Returns a string that represents the current vector.
        /// </summary>
        public override string ToString()
        {
            // Components are formatted with the member's precision and joined by single spaces in
            // X Y Z W order, so at six decimals X=1, Y=2.5, Z=0, W=-1 reads "1.000000 2.500000
            // 0.000000 -1.000000".
            List<string> components = new List<string>();
            components.Add(GetScalarRepresentation(X));
            components.Add(GetScalarRepresentation(Y));
            components.Add(GetScalarRepresentation(Z));
            components.Add(GetScalarRepresentation(W));
            return String.Join(" ", components);
        }

        public override ValidationResult Validate(bool recursive)
        {
            ValidationResult result = new ValidationResult();
            string[] components = new string[4] { "X", "Y", "Z", "W" };

            // The same Minimum and Maximum bound every component; the strings are built once and
            // reused for each message.
            string maximum = Vec4VMember.Maximum.ToStringInvariant();
            string minimum = Vec4VMember.Minimum.ToStringInvariant();
            float max = Vec4VMember.Maximum;
            float min = Vec4VMember.Minimum;
            string maximumMessage = StringTable.GreaterThanMaximum;
            string minimumMessage = StringTable.LessThanMinimum;

            // Bounds are inclusive and each component is checked on its own: with Minimum 0 and
            // Maximum 1, values (1.5, 0.5, -0.2, 1) give a greater-than error on X and a less-than
            // error on Z, and W passes because it equals the maximum. Errors are keyed by
            // component name, and a NaN component fails neither comparison.
            for (int i = 0; i < _values.Length; i++)
            {
                if (_values[i] > max)
                {
                    string value = _values[i].ToStringInvariant();
                    string message = maximumMessage.FormatInvariant(value, maximum);
                    result.AddError(components[i], message);
                }

                if (_values[i] < min)
                {
                    string value = _values[i].ToStringInvariant();
                    string message = minimumMessage.FormatInvariant(value, minimum);
                    result.AddError(components[i], message);
                }
            }

            return result;
        }

        /// <summary>
        /// When the inheritance parent changes we need to ensure we have the correct event
        /// handler attached to the inherited tunable.
        /// </summary>
        protected override void InheritanceParentChanged(ITunable oldValue, ITunable newValue)
        {
            string[] components = new string[4] { "X", "Y", "Z", "W" };

            // Handlers are removed from the old parent, one per component name, before anything
            // else, so they come off even if the new parent is then rejected.
            if (oldValue != null)
            {
                foreach (string component in components)
                {
                    // PropertyChangedEventManager holds the subscriptions weakly, so the parent
                    // does not keep this tunable alive.
                    PropertyChangedEventManager.RemoveHandler(oldValue, OnInheritedValueChanged, component);
                }
            }

            if (newValue == null)
            {
                return;
            }

            // A parent of any other tunable type is rejected with NotSupportedException.
            Vec4VTunable parent = newValue as Vec4VTunable;
            if (parent == null)
            {
                throw new NotSupportedException("Only the smae type can be an inheritance parent.");
            }

            foreach (string component in components)
            {
                // One subscription per component name; a change to any single component triggers
                // OnInheritedValueChanged, which refreshes all four.
                PropertyChangedEventManager.AddHandler(parent, OnInheritedValueChanged, component);
            }

            // Only a tunable still at its default adopts the parent's values; an explicitly set
            // vector keeps its own components.
            if (HasDefaultValue)
            {
                // The values are written straight into the array and then announced in a separate
                // pass, so listeners reacting to the first notification already see all four new
                // components.
                _values[0] = parent.X;
                _values[1] = parent.Y;
                _values[2] = parent.Z;
                _values[3] = parent.W;

                foreach (string component in components)
                {
                    NotifyPropertyChanged(component);
                }
            }
        }
        #endregion // Methods

        #region XML Processing
        /// <summary>
        /// Deserialises this tunable from a xml reader.
        /// </summary>
        private void Deserialise(XmlReader reader, ILog log)
        {
            // A null reader returns early without calling Skip, leaving the vector at the defaults
            // set by the constructor.
            if (reader == null)
            {
                return;
            }

            // Line and position are captured once, while the reader is still on the element, and
            // reused in every warning and error for this tunable.
            IXmlLineInfo info = reader as IXmlLineInfo;
            string lineNumber = info.LineNumber.ToStringInvariant();
            string linePosition = info.LinePosition.ToStringInvariant();
            try
            {
                // Counts recognised attributes, not distinct components: x, y, z gives 3 and
                // triggers the missing-data warning against a Dimension of 4, while a repeated
                // attribute is counted each time.
                int foundComponents = 0;
                for (int i = 0; i < reader.AttributeCount; i++)
                {
                    reader.MoveToAttribute(i);
                    string attributeName = reader.LocalName;
                    string valueString = reader.Value;

                    if (attributeName.Equals("x"))
                    {
                        // The current slot value is passed to TryTo, and result.Value is stored
                        // even when parsing fails, so a bad string logs a warning but does not
                        // stop loading.
                        TryResult<float> result = valueString.TryTo<float>(_values[0]);
                        if (!result.Success)
                        {
                            string message = StringTable.VectorAttributeParseError;
                            log.Warning(message, "x", valueString, lineNumber, linePosition);
                        }

                        _values[0] = result.Value;
                        foundComponents++;
                    }
                    else if (attributeName.Equals("y"))
                    {
                        TryResult<float> result = valueString.TryTo<float>(_values[1]);
                        if (!result.Success)
                        {
                            string message = StringTable.VectorAttributeParseError;
                            log.Warning(message, "y", valueString, lineNumber, linePosition);
                        }

                        _values[1] = result.Value;
                        foundComponents++;
                    }
                    else if (attributeName.Equals("z"))
                    {
                        TryResult<float> result = valueString.TryTo<float>(_values[2]);
                        if (!result.Success)
                        {
                            string message = StringTable.VectorAttributeParseError;
                            log.Warning(message, "z", valueString, lineNumber, linePosition);
                        }

                        _values[2] = result.Value;
                        foundComponents++;
                    }
                    else if (attributeName.Equals("w"))
                    {
                        TryResult<float> result = valueString.TryTo<float>(_values[3]);
                        if (!result.Success)
                        {
                            string message = StringTable.VectorAttributeParseError;
                            log.Warning(message, "w", valueString, lineNumber, linePosition);
                        }

                        _values[3] = result.Value;
                        foundComponents++;
                    }
                    else
                    {
                        // Unrecognised attributes only produce a warning; they are passed over and
                        // do not count toward foundComponents.
                        string message = StringTable.Vector4dUnrecognisedAttributeError;
                        log.Warning(message, lineNumber, linePosition);
                    }
                }

                // The expected count comes from the member's Dimension, not a fixed four.
                if (foundComponents != Vec4VMember.Dimension)
                {
                    string message = StringTable.Vector4dTunableDataMissingError;
                    log.Warning(message, lineNumber, linePosition);
                }
            }
            catch (Exception ex)
            {
                // Any exception during attribute processing is rethrown as MetadataException
                // carrying the captured line, position and original message.
                string message = StringTable.Vector4dTunableDeserialiseError;
                throw new MetadataException(message, lineNumber, linePosition, ex.Message);
            }

            // Make sure our reader is pointing to the end tag of the tunable
            reader.Skip();
        }

        private string GetScalarRepresentation(float value)
        {
            // HighPrecision selects nine decimal places instead of six; Serialise and ToString
            // both go through here, so saved text and display text agree.
            if (Vec4VMember.HighPrecision)
            {
                return value.ToStringInvariant("F9");
            }
            else
            {
                return value.ToStringInvariant("F6");
            }
        }

        /// <summary>
        /// Event handler for when the inheritance parent notifies us that the components
        /// of the vector have changed so that we can update the same property.
        /// </summary>
        private void OnInheritedValueChanged(Object sender, PropertyChangedEventArgs e)
        {
            // Parent changes are ignored once this tunable has its own value.
            if (!HasDefaultValue)
            {
                return;
            }

            // Sender and event arguments go unused: values are read from the current
            // InheritanceParent, and all four components are copied and announced whichever one
            // changed.
            Vec4VTunable inheritanceParent = InheritanceParent as Vec4VTunable;
            if (inheritanceParent != null)
            {
                _values[0] = inheritanceParent.X;
                NotifyPropertyChanged("X");

                _values[1] = inheritanceParent.Y;
                NotifyPropertyChanged("Y");

                _values[2] = inheritanceParent.Z;
                NotifyPropertyChanged("Z");

                _values[3] = inheritanceParent.W;
                NotifyPropertyChanged("W");
            }
        }
        #endregion // XML Processing
    } // Vec4VTunable {Class}
} // LORVIVIO.Metadata.Model.Tunables {Namespace}
