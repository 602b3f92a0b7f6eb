/*
 * Holds an editable 4-by-4 float matrix for a metadata tunable as sixteen floats in row-major
 * order, and exposes them as sixteen named element properties whose rows are X, Y, Z and W. Values
 * start from the member's initial value, from another instance, or from whitespace-separated XML
 * text; Deserialise keeps the initial value for any number that is missing or unreadable.
 * Serialise writes the numbers back as indented rows, and Validate checks each one against the
 * member's range. An inheritance parent of the same type is watched through weak property-change
 * subscriptions, and its sixteen values are mirrored while this instance still has its default
 * value.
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
    public class Matrix44Tunable : TunableBase
    {
        #region Fields
        /// <summary>
        /// Row-major storage with index = row * 4 + column for rows and columns X, Y, Z, W numbered
        /// 0 to 3; for example WY is 3 * 4 + 1 = 13 and ZW is 2 * 4 + 3 = 11. Every constructor
        /// allocates exactly sixteen entries.
        /// </summary>
        private float[] _values;
        #endregion

        #region Constructors
        public Matrix44Tunable(Matrix44Member member, ITunableParent parent)
            : base(member, parent)
        {
            // Copies up to sixteen defaults: if InitialValue held only twelve, the W row at
            // indices 12 to 15 would stay at zero, and anything beyond sixteen is ignored.
            _values = new float[16];
            float[] defaults = member.InitialValue;
            for (int n = 0; (n < defaults.Length && n < _values.Length); n++)
            {
                _values[n] = defaults[n];
            }
        }

        public Matrix44Tunable(Matrix44Tunable other, ITunableParent parent)
            : base(other, parent)
        {
            // Used by Clone; a fresh array is filled, so edits to the copy never reach the source.
            _values = new float[16];
            for (int n = 0; (n < other._values.Length && n < _values.Length); n++)
            {
                _values[n] = other._values[n];
            }
        }

        public Matrix44Tunable(XmlReader reader, Matrix44Member member, ITunableParent parent, ILog log)
            : base(reader, member, parent)
        {
            // The initial values must be in place before Deserialise runs, because each current
            // entry becomes the fallback for a missing or unparseable number.
            _values = new float[16];
            float[] defaults = member.InitialValue;
            for (int n = 0; (n < defaults.Length && n < _values.Length); n++)
            {
                _values[n] = defaults[n];
            }
            Deserialise(reader, log);
        }
        #endregion

        #region Properties
        public Matrix44Member Matrix44Member
        {
            get
            {
                // When Member is not a Matrix44Member, a new member is created from the
                // structure's definition on every read, and DimensionWidth, range and
                // HighPrecision are then taken from it.
                Matrix44Member member = this.Member as Matrix44Member;
                if (member != null)
                {
                    return member;
                }
                return new Matrix44Member(this.TunableStructure.Definition);
            }
        }

        public float WW
        {
            get { return _values[15]; }
            // Every element setter hands SetProperty a reference to its array slot, so the new
            // value lands directly in _values.
            set { SetProperty(ref _values[15], value); }
        }

        public float WX
        {
            get { return _values[12]; }
            set { SetProperty(ref _values[12], value); }
        }

        public float WY
        {
            get { return _values[13]; }
            set { SetProperty(ref _values[13], value); }
        }

        public float WZ
        {
            get { return _values[14]; }
            set { SetProperty(ref _values[14], value); }
        }

        public float XW
        {
            get { return _values[3]; }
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
        public Matrix44Tunable Clone()
        {
            // The copy is given this instance's TunableStructure as its parent.
            return new Matrix44Tunable(this, this.TunableStructure);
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
            // A tunable of another type casts to null and therefore compares unequal.
            return this.EqualByValue(other as Matrix44Tunable);
        }

        /// <summary>
        /// Compare with another Matrix44Tunable to see if they are equal, comparing purely the values.
        /// </summary>
        public bool EqualByValue(Matrix44Tunable other)
        {
            if (other == null)
                return false;

            // Each element is compared with exact float equality in row order; a difference in the
            // last bit or a NaN in either matrix returns false, since NaN is never equal to
            // anything.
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
            if (this.WX != other.WX) return false;
            if (this.WY != other.WY) return false;
            if (this.WZ != other.WZ) return false;
            if (this.WW != other.WW) return false;

            return true;
        }

        /// <summary>
        /// Compare with another Matrix44Tunable to see if they are equal, comparing purely the object references.
        /// </summary>
        public bool Equals(Matrix44Tunable other)
        {
            if (other == null)
                return false;

            // Identity only: a separate instance with identical sixteen values is not equal here,
            // unlike EqualByValue.
            return Object.ReferenceEquals(other, this);
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        public override bool Equals(ITunable other)
        {
            // A tunable that is not a Matrix44Tunable casts to null and so compares unequal.
            return this.Equals(other as Matrix44Tunable);
        }

        /// <summary>
        /// Resets the tunable value to default
        /// </summary>
        public override void ResetValueToDefaultCore()
        {
            // Reset assigns through the property setters, so each of the sixteen elements goes
            // through SetProperty, unlike the inheritance handlers that write the array directly.
            Matrix44Tunable parent = this.InheritanceParent as Matrix44Tunable;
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
                this.WX = parent.WX;
                this.WY = parent.WY;
                this.WZ = parent.WZ;
                this.WW = parent.WW;
            }
            else
            {
                // With no matching inheritance parent, all sixteen entries are read from the
                // member's initial value in the same row-major order as _values.
                float[] initial = this.Matrix44Member.InitialValue;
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
                this.WX = initial[12];
                this.WY = initial[13];
                this.WZ = initial[14];
                this.WW = initial[15];
            }
        }

        /// <summary>
        /// Serialises this tunable into XML using the specified xml writer.
        /// </summary>
        public override void Serialise(XmlWriter writer, bool serialiseDefaultTunables)
        {
            // Construct the indent the value needs
            int depth = 0;
            // Counts how many Parent links lie between this tunable and the nearest
            // TunableStructure, adding one IndentChars to the indent per link. With one
            // intermediate parent between them the loop runs twice, leaving depth 2 and an indent
            // of a newline plus three IndentChars.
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
            // With width 4 and height 4, the outer loop produces four lines, each of which is the
            // indent followed by four numbers joined by single spaces. Only the inner loop
            // advances n, so it walks _values in row order exactly once.
            int width = Matrix44Member.DimensionWidth;
            int size = width * Matrix44Member.DimensionHeight;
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
            writer.WriteAttributeString("content", "matrix44");
            // The trailing newline plus depth copies of IndentChars put the closing tag at the
            // same depth as the opening tag.
            builder.Append(writer.Settings.NewLineChars);
            builder.Insert(builder.Length, writer.Settings.IndentChars, depth);
            // The content attribute has to be written before this text, since XmlWriter does not
            // accept attributes after element content has begun.
            writer.WriteString(builder.ToString());
        }

        /// <summary>
        /// Validates this tunable.
        /// </summary>
        public override ValidationResult Validate(bool recursive)
        {
            ValidationResult result = new ValidationResult();
            // These names are index-aligned with _values and name the element each validation
            // error refers to.
            String[] entries = new String[] 
            {
                "XX", "XY", "XZ", "XW",
                "YX", "YY", "YZ", "YW",
                "ZX", "ZY", "ZZ", "ZW",
                "WX", "WY", "WZ", "WW"
            };

            String max = Matrix44Member.Maximum.ToStringInvariant();
            String min = Matrix44Member.Minimum.ToStringInvariant();
            String greaterThanMax = StringTable.GreaterThanMaximum;
            String lessThanMin = StringTable.LessThanMinimum;
            // Both bounds are checked independently for every one of the sixteen values; with
            // Minimum -1 and Maximum 1, a value of -3 adds one LessThanMinimum error keyed by its
            // element name.
            for (int n = 0; n < _values.Length; n++)
            {
                if (_values[n] > Matrix44Member.Maximum)
                {
                    String value = _values[n].ToStringInvariant();
                    String message = greaterThanMax.FormatInvariant(value, max);
                    result.AddError(entries[n], message);
                }

                if (_values[n] < Matrix44Member.Minimum)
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
            // The same sixteen names key the change subscriptions and the notifications raised
            // after copying.
            String[] members = new String[] 
            {
                "XX", "XY", "XZ", "XW",
                "YX", "YY", "YZ", "YW",
                "ZX", "ZY", "ZZ", "ZW",
                "WX", "WY", "WZ", "WW"
            };

            // The old parent's subscriptions are dropped first, so it no longer drives this
            // instance even if the new parent is rejected below.
            if (oldValue != null)
            {
                foreach (String propertyName in members)
                {
                    // PropertyChangedEventManager holds the handlers weakly, so these
                    // subscriptions do not make the parent keep this instance alive.
                    PropertyChangedEventManager.RemoveHandler(oldValue, OnInheritedValueChanged, propertyName);
                }
            }

            // Removing the parent keeps whatever values are currently held.
            if (newValue == null)
            {
                return;
            }

            // A parent of any other type, a Matrix34Tunable included, is rejected after the old
            // subscriptions have already been removed.
            Matrix44Tunable parent = newValue as Matrix44Tunable;
            if (parent == null)
            {
                throw new NotSupportedException("Only the smae type can be an inheritance parent.");
            }

            foreach (String propertyName in members)
            {
                PropertyChangedEventManager.AddHandler(parent, OnInheritedValueChanged, propertyName);
            }

            // Only an instance still at its default value adopts the parent's values. The array is
            // filled directly and the notifications follow, so no listener sees a matrix that is
            // partly old and partly new.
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
                _values[12] = parent.WX;
                _values[13] = parent.WY;
                _values[14] = parent.WZ;
                _values[15] = parent.WW;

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
            // A null reader leaves the constructor's initial values in place.
            if (reader == null)
                return;

            // Line and position are read before any content is consumed because
            // ReadElementContentAsString advances the reader, and the warnings report this
            // position.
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
                    // A count other than sixteen only logs a warning: with twelve numbers the W
                    // row keeps its initial values, and with twenty the loop bound ignores the
                    // last four.
                    if (parts.Length != 16)
                    {
                        String message = StringTable.MatrixTunableDataMissingError;
                        log.Warning(message, parts.Length, 16, lineNumber, linePosition);
                    }

                    // Try and convert back into floats the value passed back
                    for (int n = 0; (n < parts.Length && n < _values.Length); n++)
                    {
                        // The current entry, still the initial value at this point, is passed to
                        // TryTo as the fallback for text that cannot be read as a float.
                        float defaultValue = _values[n];
                        TryResult<float> result = parts[n].TryTo<float>(defaultValue);
                        if (!result.Success)
                        {
                            String message = StringTable.NumericalParseError;
                            log.Warning(message, parts[n], "float", lineNumber, linePosition);
                        }
                        // The result value is stored whether or not parsing succeeded; a failure
                        // only adds a warning that names the offending text.
                        _values[n] = result.Value;
                    }
                }
                else
                {
                    String message = StringTable.MatrixTunableDataMissingError;
                    log.Warning(message, 0, 16, lineNumber, linePosition);
                    // Skip moves the reader past the empty element, as ReadElementContentAsString
                    // does for one with content.
                    reader.Skip();
                }
            }
            catch (Exception ex)
            {
                // Any exception from reading, splitting, parsing or logging becomes a
                // MetadataException that carries only the original exception's message.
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
            // For 0.1, F6 gives 0.100000 and F9 gives 0.100000001, the stored float shown to nine
            // places; the choice applies to every element alike.
            if (Matrix44Member.HighPrecision)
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

            // The parent is read again from InheritanceParent rather than from sender; any single
            // element change copies all sixteen values and raises sixteen notifications.
            Matrix44Tunable parent = this.InheritanceParent as Matrix44Tunable;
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
                _values[12] = parent.WX;
                _values[13] = parent.WY;
                _values[14] = parent.WZ;
                _values[15] = parent.WW;

                String[] members = new String[] 
                {
                    "XX", "XY", "XZ", "XW",
                    "YX", "YY", "YZ", "YW",
                    "ZX", "ZY", "ZZ", "ZW",
                    "WX", "WY", "WZ", "WW"
                };
                foreach (String propertyName in members)
                {
                    NotifyPropertyChanged(propertyName);
                }
            }
        }
        #endregion
    } // Matrix44Tunable
} // LORVIVIO.Metadata.Model.Tunables
