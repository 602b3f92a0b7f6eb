/*
 * Holds a two-component float vector tunable in a fixed array indexed X=0, Y=1, and reads and
 * writes it as the XML attributes x and y. Constructors fill the array from the member's initial
 * value, from another instance or from explicit components. The XML path fills in defaults first
 * and then lets Deserialise overwrite any attributes present. While the tunable still has its
 * default value it tracks an inheritance parent of the same type: InheritanceParentChanged moves
 * the component subscriptions to the new parent, and OnInheritedValueChanged copies its values in.
 * Serialise and ToString format through GetScalarRepresentation, so both follow the member's
 * precision flag.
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
    public class Vector2Tunable : TunableBase
    {
        #region Fields
        /// <summary>
        /// Two-slot backing store; X and Y use fixed indices 0 and 1, so the array length must stay
        /// two.
        /// </summary>
        private float[] _values;
        #endregion // Fields

        #region Constructor(s)
        public Vector2Tunable(Vector2Member member, ITunableParent parent)
            : base(member, parent)
        {
            _values = new float[2];
            float[] initialValue = member.InitialValue;
            // Copies no more than two values: an initial value of {4} gives X=4, Y=0, and {4, 5,
            // 6} gives X=4, Y=5 with the third ignored.
            for (int n = 0; (n < initialValue.Length && n < _values.Length); n++)
            {
                _values[n] = initialValue[n];
            }
        }

        public Vector2Tunable(Vector2Member member, ITunableParent parent, float[] components)
            : base(member, parent)
        {
            // Explicit components must number exactly two; this is the only constructor that
            // rejects a wrong length instead of truncating or padding.
            if (components.Length != 2)
            {
                throw new ArgumentException("Need to have 2 components to initialise a 2d-vector", "components");
            }

            _values = new float[2];
            for (int n = 0; n < 2; n++)
            {
                _values[n] = components[n];
            }
        }
        
        public Vector2Tunable(Vector2Tunable other, ITunableParent parent)
            : base(other, parent)
        {
            // Each copy gets a fresh array, so the new tunable's components are independent of the
            // source's.
            _values = new float[2];
            for (int n = 0; (n < other._values.Length && n < _values.Length); n++)
            {
                _values[n] = other._values[n];
            }
        }

        public Vector2Tunable(XmlReader reader, Vector2Member member, ITunableParent parent, ILog log)
            : base(reader, member, parent)
        {
            // Filling in defaults first means an XML element lacking x or y keeps that component's
            // initial value.
            _values = new float[2];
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
        public Vector2Member Vector2Member
        {
            get
            {
                // When Member is not a Vector2Member, a new member is built from the structure
                // definition on each read, so nothing set on that fallback survives to the next
                // call.
                Vector2Member member = Member as Vector2Member;
                if (member != null)
                {
                    return member;
                }

                return new Vector2Member(this.TunableStructure.Definition);
            }
        }

        public float X
        {
            get { return _values[0]; }
            // The array slot is passed by reference so SetProperty updates the component in place.
            set { SetProperty(ref _values[0], value, "X"); }
        }

        public float Y
        {
            get { return _values[1]; }
            set { SetProperty(ref _values[1], value, "Y"); }
        }
        #endregion // Properties

        #region Methods
        /// <summary>
        /// Creates a clone of the current two dimensional vector tunable.
        /// </summary>
        public Vector2Tunable Clone()
        {
            // Goes through the copy constructor with TunableStructure as the new parent rather
            // than this instance's own parent.
            return new Vector2Tunable(this, TunableStructure);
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
            // Any tunable that is not a Vector2Tunable becomes null here and compares as unequal.
            return EqualByValue(other as Vector2Tunable);
        }

        /// <summary>
        /// Gets a flag indicating whether this instance is equal to the specified other instance based on just instance values.
        /// </summary>
        public bool EqualByValue(Vector2Tunable other)
        {
            if (other == null)
            {
                return false;
            }

            // Uses exact float inequality, so a NaN in either component makes the vectors unequal,
            // and 0 matches -0.
            if (X != other.X)
            {
                return false;
            }

            if (Y != other.Y)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        public bool Equals(Vector2Tunable other)
        {
            if (other == null)
            {
                return false;
            }

            // Reference identity only; equal components in two instances do not make them Equals.
            return (ReferenceEquals(other, this));
        }

       public override bool Equals(ITunable other)
        {
            return Equals(other as Vector2Tunable);
        }

        /// <summary>
        /// Resets the value to the inherited value if there is one, or to the member's
        /// initial value if not.
        /// </summary>
        public override void ResetValueToDefaultCore()
        {
            // An inheritance parent of this type wins; otherwise the member's initial value is
            // used.
            Vector2Tunable inheritanceParent = InheritanceParent as Vector2Tunable;
            if (inheritanceParent != null)
            {
                // Assigned through the X and Y setters so each change passes through SetProperty.
                X = inheritanceParent.X;
                Y = inheritanceParent.Y;
            }
            else
            {
                // Indexes 0 and 1 directly, so the initial value must have at least two entries on
                // this path.
                float[] initVals = Vector2Member.InitialValue;
                X = initVals[0];
                Y = initVals[1];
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

            // Writes just the x and y attributes onto the current element; these are the names
            // Deserialise reads back.
            writer.WriteAttributeString("x", GetScalarRepresentation(X));
            writer.WriteAttributeString("y", GetScalarRepresentation(Y));
        }

        /// <summary>
        /// Returns a string that represents the current vector.
        /// </summary>
        public override string ToString()
        {
            // Produces "X Y" with one space between them, so X=3, Y=-0.5 at six decimals gives
            // "3.000000 -0.500000".
            List<string> components = new List<string>();
            components.Add(GetScalarRepresentation(X));
            components.Add(GetScalarRepresentation(Y));
            return String.Join(" ", components);
        }

        public override ValidationResult Validate(bool recursive)
        {
            ValidationResult result = new ValidationResult();
            string[] components = new string[2] { "X", "Y" };

            string maximum = Vector2Member.Maximum.ToStringInvariant();
            string minimum = Vector2Member.Minimum.ToStringInvariant();
            float max = Vector2Member.Maximum;
            float min = Vector2Member.Minimum;
            string maximumMessage = StringTable.GreaterThanMaximum;
            string minimumMessage = StringTable.LessThanMinimum;

            // Minimum and Maximum are inclusive and shared by both components; with Minimum -1 and
            // Maximum 1, (2, -1) gives one greater-than error keyed "X" and none for Y.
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
            string[] components = new string[2] { "X", "Y" };

            // Old subscriptions are dropped first, so even a rejected new parent leaves no
            // handlers on the previous one.
            if (oldValue != null)
            {
                foreach (string component in components)
                {
                    PropertyChangedEventManager.RemoveHandler(oldValue, OnInheritedValueChanged, component);
                }
            }

            if (newValue == null)
            {
                return;
            }

            // Only another Vector2Tunable may be a parent; anything else throws
            // NotSupportedException.
            Vector2Tunable parent = newValue as Vector2Tunable;
            if (parent == null)
            {
                throw new NotSupportedException("Only the smae type can be an inheritance parent.");
            }

            foreach (string component in components)
            {
                // Subscribes per component through the weak PropertyChangedEventManager, so the
                // parent holds no strong reference to this tunable.
                PropertyChangedEventManager.AddHandler(parent, OnInheritedValueChanged, component);
            }

            // A tunable that already has its own value keeps it; only a default-valued one takes
            // the parent's components.
            if (HasDefaultValue)
            {
                // Both slots are filled before any notification is raised, so a listener on X
                // already sees the new Y.
                _values[0] = parent.X;
                _values[1] = parent.Y;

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
            // With a null reader nothing is parsed and Skip is not called, so the constructor's
            // defaults stand.
            if (reader == null)
            {
                return;
            }

            // Position is read once, before moving onto the attributes, and used for every message
            // about this element.
            IXmlLineInfo info = reader as IXmlLineInfo;
            string lineNumber = info.LineNumber.ToStringInvariant();
            string linePosition = info.LinePosition.ToStringInvariant();
            try
            {
                // Counts recognised attributes: a lone x gives 1, below the Dimension of 2, and
                // logs the missing-data warning, while a repeated x counts twice.
                int foundComponents = 0;
                for (int i = 0; i < reader.AttributeCount; i++)
                {
                    reader.MoveToAttribute(i);
                    string attributeName = reader.LocalName;
                    string valueString = reader.Value;

                    if (attributeName.Equals("x"))
                    {
                        // The slot's current value is passed to TryTo, and on a parse failure a
                        // warning is logged and result.Value is still stored, so loading
                        // continues.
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
                    else
                    {
                        // Unknown attribute names produce a warning, are otherwise passed over and
                        // are not counted.
                        string message = StringTable.Vector2dUnrecognisedAttributeError;
                        log.Warning(message, lineNumber, linePosition);
                    }
                }

                if (foundComponents != Vector2Member.Dimension)
                {
                    string message = StringTable.Vector2dTunableDataMissingError;
                    log.Warning(message, lineNumber, linePosition);
                }
            }
            catch (Exception ex)
            {
                // Wraps any failure during attribute processing in MetadataException with the
                // captured line, position and inner message.
                string message = StringTable.Vector2dTunableDeserialiseError;
                throw new MetadataException(message, lineNumber, linePosition, ex.Message);
            }

            // Make sure our reader is pointing to the end tag of the tunable
            reader.Skip();
        }

        private string GetScalarRepresentation(float value)
        {
            // Nine decimals when HighPrecision is set, six otherwise; Serialise and ToString share
            // this choice.
            if (Vector2Member.HighPrecision)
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
            // No update while the tunable holds its own value.
            if (!HasDefaultValue)
            {
                return;
            }

            // Reads from InheritanceParent rather than the sender, and copies and announces both
            // components whichever one changed.
            Vector2Tunable inheritanceParent = InheritanceParent as Vector2Tunable;
            if (inheritanceParent != null)
            {
                _values[0] = inheritanceParent.X;
                NotifyPropertyChanged("X");

                _values[1] = inheritanceParent.Y;
                NotifyPropertyChanged("Y");
            }
        }
        #endregion // XML Processing
    } // Vector2Tunable {Class}
} // LORVIVIO.Metadata.Model.Tunables {Namespace}
