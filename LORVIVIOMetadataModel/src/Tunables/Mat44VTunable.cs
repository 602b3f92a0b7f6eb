/*
 * Holds a 4-by-4 matrix value for a metadata member as sixteen floats in row-major order, and
 * exposes each element as a named property. The member's InitialValue seeds new instances. The XML
 * constructor then overwrites the seeded values with the element's whitespace-separated text,
 * while the copy constructor takes another instance's values instead. When an inheritance parent
 * of the same type is set, the instance subscribes to the parent's sixteen property names and,
 * while it still has its default value, mirrors every element and raises a notification for each.
 * Validate checks every element against the member's Minimum and Maximum, and Serialise writes the
 * matrix as indented rows, one per line.
 */
using System;
using System.Collections.Generic;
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

    /// <summary>
    /// Represents the concrete implementations of a <see cref="IMat44VMember"/> metadata member.
    /// </summary>
    public class Mat44VTunable : TunableBase
    {
        #region Fields
        /// <summary>
        /// Sixteen elements in row-major order: 0-3 are the X row, 4-7 the Y row, 8-11 the Z row
        /// and 12-15 the W row (WX, WY, WZ, WW). Serialise, Validate, the key arrays and every copy
        /// loop depend on this order.
        /// </summary>
        private float[] _values;
        #endregion

        #region Constructors
        /// <summary>
        /// Initialises a new instance of the <see cref="Mat44VTunable"/> class.
        /// </summary>
        /// <param name="member">
        /// The member definition that 
        /// </param>
        public Mat44VTunable(Mat44VMember member, ITunableParent parent)
            : base(member, parent)
        {
            // The array is always sixteen long, and only the first min(InitialValue.Length, 16)
            // defaults are copied. For example, a twelve-entry InitialValue leaves the whole W row
            // at 0.
            this._values = new float[16];

            float[] defaultValue = member.InitialValue;
            for (int n = 0; (n < defaultValue.Length && n < this._values.Length); n++)
            {
                this._values[n] = defaultValue[n];
            }
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="Mat44VTunable"/> class as a copy of the
        /// specified instance.
        /// </summary>
        /// <param name="other">
        /// The instance to copy.
        /// </param>
        /// <param name="parent">
        /// The parent of the new instance.
        /// </param>
        public Mat44VTunable(Mat44VTunable other, ITunableParent parent)
            : base(other, parent)
        {
            // The elements are copied into a new array, so the clone and the source can be edited
            // independently.
            this._values = new float[16];
            for (int n = 0; (n < other._values.Length && n < this._values.Length); n++)
            {
                this._values[n] = other._values[n];
            }
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="Mat44VTunable"/> class by deserialising an
        /// xml reader.
        /// </summary>
        /// <param name="reader">
        /// The xml reader to deserialise the instance with
        /// </param>
        /// <param name="member">
        /// The member definition that 
        /// </param>
        public Mat44VTunable(XmlReader reader, Mat44VMember member, ITunableParent parent, ILog log)
            : base(reader, member, parent)
        {
            this._values = new float[16];

            // Defaults go in first so that elements missing from the XML text keep their
            // InitialValue after Deserialise runs.
            float[] defaultValue = member.InitialValue;
            for (int n = 0; (n < defaultValue.Length && n < this._values.Length); n++)
            {
                this._values[n] = defaultValue[n];
            }
            this.Deserialise(reader, log);
        }
        #endregion

        #region Properties
        public Mat44VMember Mat44VMember
        {
            get
            {
                // If Member is not a Mat44VMember, the else branch builds a new Mat44VMember from
                // the structure's definition on each read; Serialise and Validate read this
                // property several times.
                Mat44VMember member = this.Member as Mat44VMember;
                if (member != null)
                {
                    return member 
                        ;
                }
                else
                {
                    return new Mat44VMember(this.TunableStructure.Definition);
                }
            }
        }

        /// <summary>
        /// WW is the last element of the last row, index 15; the properties are ordered
        /// alphabetically, not by storage index.
        /// </summary>
        public float WW
        {
            get { return this._values[15]; }
            // Each setter passes its own name to SetProperty; these names are also the keys used
            // by InheritanceParentChanged and Validate, so renaming a property means renaming it
            // in those key arrays too.
            set { this.SetProperty(ref this._values[15], value, "WW"); }
        }

        public float WX
        {
            get { return this._values[12]; }
            set { this.SetProperty(ref this._values[12], value, "WX"); }
        }

        public float WY
        {
            get { return this._values[13]; }
            set { this.SetProperty(ref this._values[13], value, "WY"); }
        }

        public float WZ
        {
            get { return this._values[14]; }
            set { this.SetProperty(ref this._values[14], value, "WZ"); }
        }

        public float XW
        {
            get { return this._values[3]; }
            set { this.SetProperty(ref this._values[3], value, "XW"); }
        }

        public float XX
        {
            get { return this._values[0]; }
            set { this.SetProperty(ref this._values[0], value, "XX"); }
        }

        public float XY
        {
            get { return this._values[1]; }
            set { this.SetProperty(ref this._values[1], value, "XY"); }
        }

        public float XZ
        {
            get { return this._values[2]; }
            set { this.SetProperty(ref this._values[2], value, "XZ"); }
        }

        public float YW
        {
            get { return this._values[7]; }
            set { this.SetProperty(ref this._values[7], value, "YW"); }
        }

        public float YX
        {
            get { return this._values[4]; }
            set { this.SetProperty(ref this._values[4], value, "YX"); }
        }

        public float YY
        {
            get { return this._values[5]; }
            set { this.SetProperty(ref this._values[5], value, "YY"); }
        }

        public float YZ
        {
            get { return this._values[6]; }
            set { this.SetProperty(ref this._values[6], value, "YZ"); }
        }

        public float ZW
        {
            get { return this._values[11]; }
            set { this.SetProperty(ref this._values[11], value, "ZW"); }
        }

        public float ZX
        {
            get { return this._values[8]; }
            set { this.SetProperty(ref this._values[8], value, "ZX"); }
        }

        public float ZY
        {
            get { return this._values[9]; }
            set { this.SetProperty(ref this._values[9], value, "ZY"); }
        }

        public float ZZ
        {
            get { return this._values[10]; }
            set { this.SetProperty(ref this._values[10], value, "ZZ"); }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Produces a copy parented to this instance's TunableStructure, with its own array holding
        /// the same sixteen values.
        /// </summary>
        public Mat44VTunable Clone()
        {
            return new Mat44VTunable(this, this.TunableStructure);
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>
        /// A new instance which is a deep copy of this instance.
        /// </returns>
        public override object DeepClone()
        {
            return this.Clone();
        }

        /// <summary>
        /// Determines whether the specified object has the same values as the current instance.
        /// </summary>
        /// <param name="other">
        /// The other instance to compare to.
        /// </param>
        /// <returns>
        /// True if the specified object has the same values; otherwise false.
        /// </returns>
        public override bool EqualByValue(ITunable other)
        {
            // Anything that is not a Mat44VTunable, including null, becomes null here, and the
            // typed overload answers false.
            return EqualByValue(other as Mat44VTunable);
        }

        /// <summary>
        /// Determines whether the specified object has the same values as the current instance.
        /// </summary>
        /// <param name="other">
        /// The other instance to compare to.
        /// </param>
        /// <returns>
        /// True if the specified object has the same values; otherwise false.
        /// </returns>
        public bool EqualByValue(Mat44VTunable other)
        {
            if (other == null)
            {
                return false;
            }

            // Uses float inequality on all sixteen elements in row order: -0.0 equals 0.0, and any
            // NaN element makes the instances unequal, even an instance compared with itself.
            if (this.XX != other.XX)
            {
                return false;
            }

            if (this.XY != other.XY)
            {
                return false;
            }

            if (this.XZ != other.XZ)
            {
                return false;
            }

            if (this.XW != other.XW)
            {
                return false;
            }

            if (this.YX != other.YX)
            {
                return false;
            }

            if (this.YY != other.YY)
            {
                return false;
            }

            if (this.YZ != other.YZ)
            {
                return false;
            }

            if (this.YW != other.YW)
            {
                return false;
            }

            if (this.ZX != other.ZX)
            {
                return false;
            }

            if (this.ZY != other.ZY)
            {
                return false;
            }

            if (this.ZZ != other.ZZ)
            {
                return false;
            }

            if (this.ZW != other.ZW)
            {
                return false;
            }

            if (this.WX != other.WX)
            {
                return false;
            }

            if (this.WY != other.WY)
            {
                return false;
            }

            if (this.WZ != other.WZ)
            {
                return false;
            }

            if (this.WW != other.WW)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Determines whether the specified <see cref="Mat44VTunable"/> is equal to this instance.
        /// </summary>
        public bool Equals(Mat44VTunable other)
        {
            if (other == null)
            {
                return false;
            }
            else
            {
                // Only the same object counts as equal here; matching contents are detected by
                // EqualByValue instead.
                return Object.ReferenceEquals(other, this);
            }
        }

        /// <summary>
        /// Determines whether the specified object is equal to this instance.
        /// </summary>
        public override bool Equals(ITunable other)
        {
            return this.Equals(other as Mat44VTunable);
        }


        /// <summary>
        /// Performs the actual reset to default value method.
        /// </summary>
        public override void ResetValueToDefaultCore()
        {
            // Prefers the elements of an inheritance parent of this type and falls back to the
            // member's InitialValue. Assignments go through the setters, so each element passes
            // through SetProperty under its own name.
            Mat44VTunable typedParent = this.InheritanceParent as Mat44VTunable;
            if (typedParent != null)
            {
                this.XX = typedParent.XX;
                this.XY = typedParent.XY;
                this.XZ = typedParent.XZ;
                this.XW = typedParent.XW;
                this.YX = typedParent.YX;
                this.YY = typedParent.YY;
                this.YZ = typedParent.YZ;
                this.YW = typedParent.YW;
                this.ZX = typedParent.ZX;
                this.ZY = typedParent.ZY;
                this.ZZ = typedParent.ZZ;
                this.ZW = typedParent.ZW;
                this.WX = typedParent.WX;
                this.WY = typedParent.WY;
                this.WZ = typedParent.WZ;
                this.WW = typedParent.WW;
            }
            else
            {
                // Reads InitialValue indices 0-15 directly, so it needs at least sixteen entries;
                // a twelve-entry default throws IndexOutOfRangeException at WX, after the X, Y and
                // Z rows have already been assigned.
                float[] defaultValues = this.Mat44VMember.InitialValue;
                this.XX = defaultValues[0];
                this.XY = defaultValues[1];
                this.XZ = defaultValues[2];
                this.XW = defaultValues[3];
                this.YX = defaultValues[4];
                this.YY = defaultValues[5];
                this.YZ = defaultValues[6];
                this.YW = defaultValues[7];
                this.ZX = defaultValues[8];
                this.ZY = defaultValues[9];
                this.ZZ = defaultValues[10];
                this.ZW = defaultValues[11];
                this.WX = defaultValues[12];
                this.WY = defaultValues[13];
                this.WZ = defaultValues[14];
                this.WW = defaultValues[15];
            }
        }

        public override void Serialise(XmlWriter writer, bool serialiseDefaultTunables)
        {
            // Walks up Parent links until a TunableStructure is reached or the chain ends, adding
            // one IndentChars and one to depth per step. For example, with a TunableStructure as
            // the direct parent, depth ends at 1 and each row starts with NewLineChars followed by
            // two IndentChars.
            int depth = 0;
            IModel model = this;
            TunableStructure parent = model as TunableStructure;
            string indentChars = (writer.Settings.NewLineChars + writer.Settings.IndentChars);
            while ((model != null) && (parent == null))
            {
                indentChars += writer.Settings.IndentChars;
                model = model.Parent;
                parent = model as TunableStructure;
                depth++;
            }

            StringBuilder valueString = new StringBuilder();
            // The layout comes from the member's DimensionWidth and DimensionHeight, not from the
            // array length. A width of 4 and a height of 4 produce four lines of four numbers,
            // covering indices 0-15.
            int width = Mat44VMember.DimensionWidth;
            int size = (width * Mat44VMember.DimensionHeight);
            // n is advanced by the inner loop only, one step per column, so each pass of the outer
            // loop emits a single row.
            for (int n = 0; (n < size); )
            {
                valueString.Append(indentChars);
                List<String> values = new List<string>();
                for (int i = 0; (i < width); i++)
                {
                    values.Add(this.GetScalarRepresentation(this._values[n]));
                    n++;
                }
                valueString.Append(String.Join(" ", values));
            }

            // The attribute must be written before WriteString, because XmlWriter no longer
            // accepts attributes once element content has started.
            writer.WriteAttributeString("content", "matrix44");

            // The trailing newline plus depth copies of IndentChars put the closing tag one indent
            // level left of the rows.
            valueString.Append(writer.Settings.NewLineChars);
            valueString.Insert(valueString.Length, writer.Settings.IndentChars, depth);
            
            writer.WriteString(valueString.ToString());
        }

        /// <summary>
        /// Performs the validation on the current model if there is any.
        /// </summary>
        /// <param name="recursive">
        /// Specifies whether the validation should be performed recursively on child models too.
        /// </param>
        /// <returns>
        /// A result structure that states whether the validation was successful and contains all the
        /// error information if it was unsuccessful.
        /// </returns>
        public override ValidationResult Validate(bool recursive)
        {
            ValidationResult result = new ValidationResult();
            // keys[n] is the property name of element n, in the same row-major order as _values,
            // so each error is reported under the right property.
            string[] keys = new string[] 
            { 
                "XX", "XY", "XZ", "XW", 
                "YX", "YY", "YZ", "YW", 
                "ZX", "ZY", "ZZ", "ZW",
                "WX", "WY", "WZ", "WW"
            };
            string maxVal = this.Mat44VMember.Maximum.ToStringInvariant();
            string minVal = this.Mat44VMember.Minimum.ToStringInvariant();
            string greater = StringTable.GreaterThanMaximum;
            string less = StringTable.LessThanMinimum;
            // Each element is tested against both bounds separately. NaN passes both tests
            // silently, and if Minimum exceeds Maximum one element can collect two errors. For
            // example, a WW of -3 with Minimum 0 adds a LessThanMinimum error formatted with -3
            // and 0 under the key WW.
            for (int n = 0; (n < this._values.Length); n++)
            {
                if (this._values[n] > this.Mat44VMember.Maximum)
                {
                    string val = this._values[n].ToStringInvariant();
                    string greaterErr = greater.FormatInvariant(val, maxVal);
                    result.AddError(keys[n], greaterErr);
                }

                if (this._values[n] < this.Mat44VMember.Minimum)
                {
                    string val = this._values[n].ToStringInvariant();
                    string lessErr = less.FormatInvariant(val, minVal);
                    result.AddError(keys[n], lessErr);
                }
            }
            return result;
        }

        /// <summary>
        /// Performs the actual subscription to the inheritance parent changed event.
        /// </summary>
        protected override void InheritanceParentChanged(ITunable oldValue, ITunable newValue)
        {
            string[] keys = 
            { 
                "XX", "XY", "XZ", "XW", 
                "YX", "YY", "YZ", "YW", 
                "ZX", "ZY", "ZZ", "ZW",
                "WX", "WY", "WZ", "WW"
            };
            // Unsubscribes from the old parent under all sixteen names before the new parent's
            // type is checked.
            if (oldValue != null)
            {
                foreach (String key in keys)
                {
                    System.ComponentModel.PropertyChangedEventManager.RemoveHandler(
                        oldValue, OnInheritedValueChanged, key);
                }
            }

            // With no new parent the instance simply stops listening and keeps its current
            // elements.
            if (newValue == null)
            {
                return;
            }

            Mat44VTunable typedParent = newValue as Mat44VTunable;
            // A parent of any other type throws, but only after the old subscriptions have been
            // removed, so the instance is left listening to nothing.
            if (typedParent == null)
            {
                throw new NotSupportedException("Only the smae type can be an inheritance parent.");
            }
            else
            {
                // Weak, per-name subscriptions through PropertyChangedEventManager: the parent
                // does not keep this instance alive, and each of the sixteen names raised on the
                // parent invokes OnInheritedValueChanged once.
                foreach (String key in keys)
                {
                    System.ComponentModel.PropertyChangedEventManager.AddHandler(
                        typedParent, OnInheritedValueChanged, key);
                }

                // An instance still at its default value adopts all sixteen parent elements by
                // writing the array directly, bypassing the setters, and then raises a
                // notification for every key regardless of whether anything changed.
                if (this.HasDefaultValue)
                {

                    this._values[0] = typedParent.XX;
                    this._values[1] = typedParent.XY;
                    this._values[2] = typedParent.XZ;
                    this._values[3] = typedParent.XW;
                    this._values[4] = typedParent.YX;
                    this._values[5] = typedParent.YY;
                    this._values[6] = typedParent.YZ;
                    this._values[7] = typedParent.YW;
                    this._values[8] = typedParent.ZX;
                    this._values[9] = typedParent.ZY;
                    this._values[10] = typedParent.ZZ;
                    this._values[11] = typedParent.ZW;
                    this._values[12] = typedParent.WX;
                    this._values[13] = typedParent.WY;
                    this._values[14] = typedParent.WZ;
                    this._values[15] = typedParent.WW;

                    foreach (String key in keys)
                    {
                        NotifyPropertyChanged(key);
                    }
                }
            }
        }

        private void Deserialise(XmlReader reader, ILog log)
        {
            // With a null reader, the constructor's InitialValue defaults are kept as they are.
            if (reader == null)
            {
                return;
            }

            // The position is taken before reading, so every warning below reports the element's
            // start rather than its end.
            IXmlLineInfo info = reader as IXmlLineInfo;
            Int32 lineNumber = info.LineNumber;
            Int32 linePosition = info.LinePosition;

            try
            {
                if (!reader.IsEmptyElement)
                {
                    // Reads the whole element, start tag to end tag, as text and leaves the reader
                    // on the following node.
                    String valueString = reader.ReadElementContentAsString();
                    char[] split = new char[] { ' ', '\t', '\r', '\n' };
                    // Tokens are separated by any run of spaces, tabs, carriage returns or line
                    // feeds, which matches the indented rows that Serialise writes.
                    String[] valueStrings = valueString.SafeSplit(split, true);
                    // A count other than sixteen is logged but not fatal: extra tokens are
                    // ignored, and missing ones leave the trailing elements at their defaults. For
                    // example, thirteen tokens fill XX through WX (indices 0-12), leave WY, WZ and
                    // WW unchanged, and log 13 against 16.
                    if (valueStrings.Length != 16)
                    {
                        String warning = StringTable.MatrixTunableDataMissingError;
                        log.Warning(warning, valueStrings.Length, 16, lineNumber, linePosition);
                    }

                    for (int n = 0; ((n < valueStrings.Length) && (n < this._values.Length)); n++)
                    {
                        float previous = this._values[n];
                        // TryTo receives the token and the element's current value, and
                        // result.Value is stored whether or not it succeeded. A failed token only
                        // logs a warning, and parsing continues with the next one.
                        TryResult<float> result = Dictionary.TryTo<float>(valueStrings[n], previous);
                        if (!result.Success)
                        {
                            String warning = StringTable.NumericalParseError;
                            log.Warning(warning, valueStrings[n], "float", lineNumber, linePosition);
                        }
                        this._values[n] = result.Value;
                    }
                }
                else
                {
                    // A self-closing element is reported as zero of sixteen values, and Skip moves
                    // the reader past it, leaving every element at its default.
                    String warning = StringTable.MatrixTunableDataMissingError;
                    log.Warning(warning, 0, 16, lineNumber, linePosition);
                    reader.Skip();
                }
            }
            catch (System.Exception ex)
            {
                // Any failure inside the try, from the reader or from parsing, surfaces as a
                // MetadataException whose message embeds only the original exception's message.
                string message = StringTable.MatrixTunableDeserialiseError;
                message = message.FormatInvariant(ex.Message);
                throw new MetadataException(message);
            }
        }

        private String GetScalarRepresentation(float value)
        {
            // Chooses nine decimal places when HighPrecision is set and six otherwise, always with
            // invariant formatting; for example -0.25 becomes -0.250000000 or -0.250000.
            if (Mat44VMember.HighPrecision)
            {
                return value.ToStringInvariant("F9");
            }
            else
            {
                return value.ToStringInvariant("F6");
            }
        }

        /// <summary>
        /// Called whenever the value on an inheritance parent changes.
        /// </summary>
        /// <param name="sender">
        /// The object that sent the event.
        /// </param>
        /// <param name="e">
        /// The arguments.
        /// </param>
        private void OnInheritedValueChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Once this instance holds a non-default value, parent changes are ignored, though the
            // subscriptions remain in place.
            if (!this.HasDefaultValue)
            {
                return;
            }

            // Whichever property the parent raised, all sixteen elements are re-copied from
            // InheritanceParent and sixteen notifications are raised. A parent reset that sets
            // every property therefore triggers sixteen callbacks, each raising sixteen
            // notifications.
            Mat44VTunable typedParent = this.InheritanceParent as Mat44VTunable;
            if (typedParent != null)
            {
                this._values[0] = typedParent.XX;
                this._values[1] = typedParent.XY;
                this._values[2] = typedParent.XZ;
                this._values[3] = typedParent.XW;
                this._values[4] = typedParent.YX;
                this._values[5] = typedParent.YY;
                this._values[6] = typedParent.YZ;
                this._values[7] = typedParent.YW;
                this._values[8] = typedParent.ZX;
                this._values[9] = typedParent.ZY;
                this._values[10] = typedParent.ZZ;
                this._values[11] = typedParent.ZW;
                this._values[12] = typedParent.WX;
                this._values[13] = typedParent.WY;
                this._values[14] = typedParent.WZ;
                this._values[15] = typedParent.WW;
                string[] keys = 
                { 
                    "XX", "XY", "XZ", "XW", 
                    "YX", "YY", "YZ", "YW", 
                    "ZX", "ZY", "ZZ", "ZW",
                    "WX", "WY", "WZ", "WW"
                };
                foreach (String key in keys)
                {
                    NotifyPropertyChanged(key);
                }
            }
        }
        #endregion
    } // LORVIVIO.Metadata.Model.Tunables.Mat44VTunable {Class}
} // LORVIVIO.Metadata.Model.Tunables {Namespace}
