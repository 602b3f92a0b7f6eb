/*
 * Holds an editable 3-by-4 float matrix for a metadata tunable as twelve floats in row-major
 * order, and exposes them as twelve named element properties. Values start from the member's
 * initial value, from another instance, or from XML text that Deserialise parses, keeping the
 * initial value for any number that is missing or unreadable. Serialise writes the numbers back as
 * indented rows of text, and Validate checks each one against the member's Minimum and Maximum.
 * When an inheritance parent is set, the instance subscribes to the parent's element change
 * notifications and, while it still has its default value, mirrors the parent's twelve values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Xml;
using LORVIVIO.Base;
using LORVIVIO.Base.Extensions;
using LORVIVIO.Base.Logging;
using LORVIVIO.Editor.Model;
using LORVIVIO.Metadata.Model.Definitions.Members;
using LORVIVIO.Metadata.Model.Resources;

namespace LORVIVIO.Metadata.Model.Tunables
{
    public class Matrix34Tunable : TunableBase
    {
        #region Fields
        /// <summary>
        /// Row-major storage where index = row * 4 + column, with rows X, Y, Z as 0 to 2 and
        /// columns X, Y, Z, W as 0 to 3; for example YW is 1 * 4 + 3 = 7. Every constructor
        /// allocates exactly twelve entries.
        /// </summary>
        private float[] _values;
        #endregion

        #region Constructors
        public Matrix34Tunable(Matrix34Member member, ITunableParent parent)
            : base(member, parent)
        {
            // Copies at most twelve defaults: if InitialValue held nine entries, indices 9 to 11
            // would stay at zero, and entries past twelve are ignored.
            _values = new float[12];
            float[] defaults = member.InitialValue;
            for (int n = 0; (n < defaults.Length && n < _values.Length); n++)
            {
                _values[n] = defaults[n];
            }
        }

        /// <summary>
        /// Used by Clone; the values go into a fresh array, so the copy and the source can be
        /// edited independently.
        /// </summary>
        public Matrix34Tunable(Matrix34Tunable other, ITunableParent parent)
            : base(other, parent)
        {
            _values = new float[12];
            for (int n = 0; (n < other._values.Length && n < _values.Length); n++)
            {
                _values[n] = other._values[n];
            }
        }

        public Matrix34Tunable(XmlReader reader, Matrix34Member member, ITunableParent parent, ILog log)
            : base(reader, member, parent)
        {
            // The array is seeded with the initial values before parsing because Deserialise uses
            // each current entry as the fallback for a number that is missing or cannot be parsed.
            _values = new float[12];
            float[] defaults = member.InitialValue;
            for (int n = 0; (n < defaults.Length && n < _values.Length); n++)
            {
                _values[n] = defaults[n];
            }
            Deserialise(reader, log);
        }
        #endregion

        #region Properties
        public Matrix34Member Matrix34Member
        {
            get
            {
                // When Member is not a Matrix34Member, a new member is built from the structure's
                // definition on every read, and range and precision are then taken from that
                // object.
                Matrix34Member member = this.Member as Matrix34Member;
                if (member != null)
                {
                    return member;
                }
                return new Matrix34Member(this.TunableStructure.Definition);
            }
        }

        public float XW
        {
            get { return _values[3]; }
            // Each element setter passes a reference to its own array slot into SetProperty, so
            // the change is written straight into _values.
            set { SetProperty(ref _values[3], value); }
        }

        public float XX
        {
            get { return _values[0]; }
            set { SetProperty(ref _values[0], value); }
        }

        public float XY
        {
            get { return _values[1]; }
            set { SetProperty(ref _values[1], value); }
        }

        public float XZ
        {
            get { return _values[2]; }
            set { SetProperty(ref _values[2], value); }
        }

        public float YW
        {
            get { return _values[7]; }
            set { SetProperty(ref _values[7], value); }
        }

        public float YX
        {
            get { return _values[4]; }
            set { SetProperty(ref _values[4], value); }
        }

        public float YY
        {
            get { return _values[5]; }
            set { SetProperty(ref _values[5], value); }
        }

        public float YZ
        {
            get { return _values[6]; }
            set { SetProperty(ref _values[6], value); }
        }

        public float ZW
        {
            get { return _values[11]; }
            set { SetProperty(ref _values[11], value); }
        }

        public float ZX
        {
            get { return _values[8]; }
            set { SetProperty(ref _values[8], value); }
        }

        public float ZY
        {
            get { return _values[9]; }
            set { SetProperty(ref _values[9], value); }
        }

        public float ZZ
        {
            get { return _values[10]; }
            set { SetProperty(ref _values[10], value); }
        }
        #endregion

        #region Methods
        public Matrix34Tunable Clone()
        {
            // The copy is given this instance's TunableStructure as its parent.
            return new Matrix34Tunable(this, this.TunableStructure);
        }


        /// <summary>
        /// Creates a new ITunable object that is a copy of the current instance.
        /// </summary>
        public override Object DeepClone()
        {
            return Clone();
        }

        /// <summary>
        /// Returns whether a tunable is equal to this instance based purely on values (not member)
        /// </summary>
        public override bool EqualByValue(ITunable other)
        {
            // A tunable of any other type becomes null through the cast and therefore compares
            // unequal.
            return this.EqualByValue(other as Matrix34Tunable);
        }

        /// <summary>
        /// Compare with another Matrix34Tunable to see if they are equal, comparing purely the values.
        /// </summary>
        public bool EqualByValue(Matrix34Tunable other)
        {
            if (other == null)
                return false;

            // Exact float comparison: values that differ only in the last bit are unequal, and a
            // NaN in either matrix makes the result false because NaN never equals anything.
            if (this.XX != other.XX) return false;
            if (this.XY != other.XY) return false;
            if (this.XZ != other.XZ) return false;
            if (this.XW != other.XW) return false;
            if (this.YX != other.YX) return false;
            if (this.YY != other.YY) return false;
            if (this.YZ != other.YZ) return false;
            if (this.YW != other.YW) return false;
            if (this.ZX != other.ZX) return false;
            if (this.ZY != other.ZY) return false;
            if (this.ZZ != other.ZZ) return false;
            if (this.ZW != other.ZW) return false;

            return true;
        }

        /// <summary>
        /// Compare with another Matrix34Tunable to see if they are equal, comparing purely the object references.
        /// </summary>
        public bool Equals(Matrix34Tunable other)
        {
            if (other == null)
                return false;

            // Identity only: two separate instances holding the same twelve values are not equal
            // here; EqualByValue compares the contents.
            return Object.ReferenceEquals(other, this);
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        public override bool Equals(ITunable other)
        {
            // A tunable that is not a Matrix34Tunable casts to null and so compares unequal.
            return this.Equals(other as Matrix34Tunable);
        }

        /// <summary>
        /// Resets the tunable value to default
        /// </summary>
        public override void ResetValueToDefaultCore()
        {
            // Reset assigns through the property setters, so each element goes through
            // SetProperty, whereas the inheritance handlers below write the array directly.
            Matrix34Tunable parent = this.InheritanceParent as Matrix34Tunable;
            if (parent != null)
            {
                this.XX = parent.XX;
                this.XY = parent.XY;
                this.XZ = parent.XZ;
                this.XW = parent.XW;
                this.YX = parent.YX;
                this.YY = parent.YY;
                this.YZ = parent.YZ;
                this.YW = parent.YW;
                this.ZX = parent.ZX;
                this.ZY = parent.ZY;
                this.ZZ = parent.ZZ;
                this.ZW = parent.ZW;
            }
            else
            {
                // Without a matching inheritance parent, twelve entries are read straight from the
                // member's initial value, in the same row-major order as _values.
                float[] initial = this.Matrix34Member.InitialValue;
                this.XX = initial[0];
                this.XY = initial[1];
                this.XZ = initial[2];
                this.XW = initial[3];
                this.YX = initial[4];
                this.YY = initial[5];
                this.YZ = initial[6];
                this.YW = initial[7];
                this.ZX = initial[8];
                this.ZY = initial[9];
                this.ZZ = initial[10];
                this.ZW = initial[11];
            }
        }

        /// <summary>
        /// Serialises this tunable into XML using the specified xml writer.
        /// </summary>
        public override void Serialise(XmlWriter writer, bool serialiseDefaultTunables)
        {
            // Construct the indent the value needs
            int depth = 0;
            // Walks up Parent links from this tunable until it reaches a TunableStructure, adding
            // one IndentChars per step. If this tunable's direct parent is the structure, the loop
            // runs once: depth becomes 1 and indent is a newline plus two IndentChars.
            IModel parent = this;
            TunableStructure structure = parent as TunableStructure;
            string indent = writer.Settings.NewLineChars + writer.Settings.IndentChars;
            while (parent != null && structure == null)
            {
                indent += writer.Settings.IndentChars;
                depth++;
                parent = parent.Parent;
                structure = parent as TunableStructure;
            }

            // Create the string builder and loop over all the items filling it in
            StringBuilder builder = new StringBuilder();
            // With width 4 and height 3, the outer loop runs three times, and each line is the
            // indent followed by four numbers joined by single spaces. Only the inner loop
            // advances n, which is why the outer for has no increment.
            int width = Matrix34Member.DimensionWidth;
            int size = width * Matrix34Member.DimensionHeight;
            for (int n = 0; n < size; )
            {
                // Append the indent
                builder.Append(indent);

                // Loop over the width of the matrix appending items
                List<String> rowItems = new List<String>();
                for (int w = 0; w < width; w++, n++)
                {
                    rowItems.Add(GetScalarRepresentation(_values[n]));
                }

                // Join the items together and append it
                builder.Append(String.Join(" ", rowItems));
            }

            // Write the result into the writer
            writer.WriteAttributeString("content", "matrix34");
            // After the last row, a newline and depth copies of IndentChars are appended, so the
            // element's closing tag lines up with the depth of its opening tag.
            builder.Append(writer.Settings.NewLineChars);
            builder.Insert(builder.Length, writer.Settings.IndentChars, depth);
            // The content attribute has to be written before this text, because XmlWriter does not
            // accept attributes once element content has started.
            writer.WriteString(builder.ToString());
        }

        /// <summary>
        /// Validates this tunable.
        /// </summary>
        public override ValidationResult Validate(bool recursive)
        {
            ValidationResult result = new ValidationResult();
            // These names are index-aligned with _values and are used as the key for each error.
            String[] entries = new String[] 
            {
                "XX", "XY", "XZ", "XW",
                "YX", "YY", "YZ", "YW",
                "ZX", "ZY", "ZZ", "ZW"
            };

            String max = Matrix34Member.Maximum.ToStringInvariant();
            String min = Matrix34Member.Minimum.ToStringInvariant();
            String greaterThanMax = StringTable.GreaterThanMaximum;
            String lessThanMin = StringTable.LessThanMinimum;
            // Each value is checked against both bounds independently; with Minimum 0 and Maximum
            // 1, a value of 1.5 adds one GreaterThanMaximum error under its element name.
            for (int n = 0; n < _values.Length; n++)
            {
                if (_values[n] > Matrix34Member.Maximum)
                {
                    String value = _values[n].ToStringInvariant();
                    String message = greaterThanMax.FormatInvariant(value, max);
                    result.AddError(entries[n], message);
                }

                if (_values[n] < Matrix34Member.Minimum)
                {
                    String value = _values[n].ToStringInvariant();
                    String message = lessThanMin.FormatInvariant(value, min);
                    result.AddError(entries[n], message);
                }
            }

            return result;
        }

        /// <summary>
        /// Called when the <see cref="TunableBase.InheritanceParent"/> has changed.
        /// </summary>
        protected override void InheritanceParentChanged(ITunable oldValue, ITunable newValue)
        {
            // The same names serve as the keys for the change subscriptions and as the
            // notifications raised after copying.
            String[] members = new String[] 
            {
                "XX", "XY", "XZ", "XW",
                "YX", "YY", "YZ", "YW",
                "ZX", "ZY", "ZZ", "ZW"
            };

            // Handlers are removed from the old parent first, so it stops driving this instance
            // even if the new parent is rejected below.
            if (oldValue != null)
            {
                foreach (String propertyName in members)
                {
                    // PropertyChangedEventManager holds these handlers weakly, so the
                    // subscriptions do not make the parent keep this instance alive.
                    PropertyChangedEventManager.RemoveHandler(oldValue, OnInheritedValueChanged, propertyName);
                }
            }

            // Clearing the parent leaves the current values as they are.
            if (newValue == null)
            {
                return;
            }

            Matrix34Tunable parent = newValue as Matrix34Tunable;
            if (parent == null)
            {
                throw new NotSupportedException("Only the smae type can be an inheritance parent.");
            }

            foreach (String propertyName in members)
            {
                PropertyChangedEventManager.AddHandler(parent, OnInheritedValueChanged, propertyName);
            }

            // Only an instance still at its default value adopts the parent's values, and an
            // edited one keeps its own. The array is written directly and the notifications are
            // raised only afterwards, so listeners never see a half-copied matrix.
            if (this.HasDefaultValue)
            {
                _values[0] = parent.XX;
                _values[1] = parent.XY;
                _values[2] = parent.XZ;
                _values[3] = parent.XW;
                _values[4] = parent.YX;
                _values[5] = parent.YY;
                _values[6] = parent.YZ;
                _values[7] = parent.YW;
                _values[8] = parent.ZX;
                _values[9] = parent.ZY;
                _values[10] = parent.ZZ;
                _values[11] = parent.ZW;

                foreach (String propertyName in members)
                {
                    NotifyPropertyChanged(propertyName);
                }
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Deserialises this tunable from the specified reader.
        /// </summary>
        private void Deserialise(XmlReader reader, ILog log)
        {
            // With no reader, the initial values set by the constructor remain.
            if (reader == null)
                return;

            // The position is captured before reading because ReadElementContentAsString moves the
            // reader past the element, and the warnings below report this position.
            IXmlLineInfo info = reader as IXmlLineInfo;
            int lineNumber = info.LineNumber;
            int linePosition = info.LinePosition;

            try
            {
                if (!reader.IsEmptyElement)
                {
                    // Parse the element value
                    char[] delimiters = new[] { ' ', '\t', '\r', '\n' };
                    String value = reader.ReadElementContentAsString();
                    var parts = value.SafeSplit(delimiters, true);
                    // A count other than twelve only logs a warning: with ten numbers the last two
                    // entries keep their initial values, and with fourteen the loop bound ignores
                    // the extra two.
                    if (parts.Length != 12)
                    {
                        String message = StringTable.MatrixTunableDataMissingError;
                        log.Warning(message, parts.Length, 12, lineNumber, linePosition);
                    }

                    // Try and convert back into floats the value passed back
                    for (int n = 0; (n < parts.Length && n < _values.Length); n++)
                    {
                        // The current entry, still the initial value at this point, is passed to
                        // TryTo as the fallback for text that does not parse.
                        float defaultValue = _values[n];
                        TryResult<float> result = parts[n].TryTo<float>(defaultValue);
                        if (!result.Success)
                        {
                            String message = StringTable.NumericalParseError;
                            log.Warning(message, parts[n], "float", lineNumber, linePosition);
                        }
                        // The result value is stored whether or not parsing succeeded; a failure
                        // is only logged.
                        _values[n] = result.Value;
                    }
                }
                else
                {
                    String message = StringTable.MatrixTunableDataMissingError;
                    log.Warning(message, 0, 12, lineNumber, linePosition);
                    // Skip moves the reader past the empty element, as ReadElementContentAsString
                    // does in the non-empty case.
                    reader.Skip();
                }
            }
            catch (Exception ex)
            {
                // Any exception from reading or parsing, including one from the logger, is
                // rethrown as a MetadataException that carries only the original message text.
                String message = StringTable.MatrixTunableDeserialiseError;
                message = message.FormatInvariant(ex.Message);
                throw new MetadataException(message);
            }
        }

        /// <summary>
        /// Determines if the high precision attribute is set and returns the value with the correct
        /// float precision set on it.
        /// </summary>
        private String GetScalarRepresentation(float value)
        {
            // For 0.1, F6 gives 0.100000 and F9 gives 0.100000001, which is the stored float shown
            // to nine places.
            if (Matrix34Member.HighPrecision)
            {
                return value.ToStringInvariant("F9");
            }
            return value.ToStringInvariant("F6");
        }

        /// <summary>
        /// Occurs when the value on the inheritance parent has changed.
        /// </summary>
        private void OnInheritedValueChanged(Object sender, PropertyChangedEventArgs e)
        {
            // An instance with edited values ignores changes on its parent.
            if (!this.HasDefaultValue)
                return;

            // A change to any one subscribed element on the parent copies all twelve values and
            // raises all twelve notifications.
            Matrix34Tunable parent = this.InheritanceParent as Matrix34Tunable;
            if (parent != null)
            {
                _values[0] = parent.XX;
                _values[1] = parent.XY;
                _values[2] = parent.XZ;
                _values[3] = parent.XW;
                _values[4] = parent.YX;
                _values[5] = parent.YY;
                _values[6] = parent.YZ;
                _values[7] = parent.YW;
                _values[8] = parent.ZX;
                _values[9] = parent.ZY;
                _values[10] = parent.ZZ;
                _values[11] = parent.ZW;

                String[] members = new String[] 
                {
                    "XX", "XY", "XZ", "XW",
                    "YX", "YY", "YZ", "YW",
                    "ZX", "ZY", "ZZ", "ZW"
                };
                foreach (String propertyName in members)
                {
                    NotifyPropertyChanged(propertyName);
                }
            }
        }
        #endregion
    } // Matrix34Tunable
} // LORVIVIO.Metadata.Model.Tunables
