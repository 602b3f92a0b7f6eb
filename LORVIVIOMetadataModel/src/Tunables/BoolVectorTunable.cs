/*
 * Holds a four-component boolean vector, with X, Y, Z and W stored at indices 0 to 3 of one array.
 * Each constructor fills a fresh four-element array from the member's InitialValue or from the
 * source tunable. The XML constructor then lets Deserialise overwrite components from x, y, z and
 * w attributes, logging warnings for bad or missing data. Serialise writes the same four
 * attributes. While HasDefaultValue is set, the tunable copies all four components from a
 * same-type inheritance parent whenever any one of them changes.
 */
using System;
using System.ComponentModel;
using System.Xml;
using LORVIVIO.Metadata.Model.Definitions.Members;
using LORVIVIO.Base;
using LORVIVIO.Base.Extensions;
using LORVIVIO.Base.Logging;
using LORVIVIO.Editor;
using LORVIVIO.Metadata.Model.Resources;

namespace LORVIVIO.Metadata.Model.Tunables
{
    /// <summary>
    /// Metadata BoolVector Tunable implementation.
    /// </summary>
    public class BoolVectorTunable : TunableBase
    {
        #region Fields
        /// <summary>
        /// Private field for the bool vector element values.
        /// </summary>
        private bool[] _values;
        #endregion

        #region Constructor(s)
        /// <summary>
        /// Initialises a new instance of the <see cref="BoolVectorTunable"/> class.
        /// </summary>
        public BoolVectorTunable(BoolVectorMember member, ITunableParent parent)
            : base(member, parent)
        {
            // Grab the default type initialiser for the member.
            _values = new bool[4];
            // Copies at most four entries: a shorter InitialValue leaves the rest false, so {true,
            // false} gives X true and Y, Z, W false, and extra entries are ignored.
            bool[] values = member.InitialValue;
            for (int n = 0; n < values.Length && n < _values.Length; n++)
            {
                _values[n] = values[n];
            }
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="BoolVectorTunable"/> class.
        /// </summary>
        public BoolVectorTunable(BoolVectorTunable other, ITunableParent parent)
            : base(other, parent)
        {
            // A fresh array is built, so the copy never shares storage with the source.
            bool[] values = other._values;
            _values = new bool[4];
            for (int n = 0; n < values.Length && n < _values.Length; n++)
            {
                _values[n] = other._values[n];
            }
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="BoolVectorTunable"/> class.
        /// </summary>
        public BoolVectorTunable(XmlReader reader, BoolVectorMember member, ITunableParent parent, ILog log)
            : base(reader, member, parent)
        {
            // Grab the default type initialiser for the member.
            _values = new bool[4];
            // Defaults are applied before Deserialise, so any attribute that is missing keeps the
            // member's initial value.
            bool[] values = member.InitialValue;
            for (int n = 0; n < values.Length && n < _values.Length; n++)
            {
                _values[n] = values[n];
            }

            this.Deserialise(reader, log);
        }
        #endregion

        #region Properties
        public BoolVectorMember BoolVectorMember
        {
            get
            {
                BoolVectorMember boolVecMember = this.Member as BoolVectorMember;
                if (boolVecMember != null)
                {
                    return boolVecMember;
                }

                // When Member is not a BoolVectorMember, each call builds a new member from the
                // structure's definition.
                return new BoolVectorMember(this.TunableStructure.Definition);
            }
        }

        /// <summary>
        /// Gets or sets the W value of the point.
        /// </summary>
        public bool W
        {
            // W maps to index 3 even though it is declared first; indices 0 to 2 hold X, Y and Z.
            get { return _values[3]; }
            // SetProperty is given a reference to the array element itself, so the component is
            // updated in place inside _values.
            set { this.SetProperty(ref _values[3], value); }
        }

        /// <summary>
        /// Gets or sets the X value of the point.
        /// </summary>
        public bool X
        {
            get { return _values[0]; }
            set { this.SetProperty(ref _values[0], value); }
        }

        /// <summary>
        /// Gets or sets the Y value of the point.
        /// </summary>
        public bool Y
        {
            get { return _values[1]; }
            set { this.SetProperty(ref _values[1], value); }
        }

        /// <summary>
        /// Gets or sets the Z value of the point.
        /// </summary>
        public bool Z
        {
            get { return _values[2]; }
            set { this.SetProperty(ref _values[2], value); }
        }
        #endregion

        #region Method(s)
        /// <summary>
        /// Clones this <see cref="BoolVectorTunable"/> instance.
        /// </summary>
        public new BoolVectorTunable Clone()
        {
            return new BoolVectorTunable(this, this.TunableStructure);
        }

        /// <summary>
        /// Clones this instance by a deep copy using the clone method.
        /// </summary>
        public override object DeepClone()
        {
            return this.Clone();
        }

        /// <summary>
        /// Determines whether this tunables value is equal to the given tunables value.
        /// </summary>
        public override bool EqualByValue(ITunable other)
        {
            return this.EqualByValue(other as BoolVectorTunable);
        }

        /// <summary>
        /// Determines whether this tunables value is equal to the given tunables value.
        /// </summary>
        public bool EqualByValue(BoolVectorTunable other)
        {
            if (other == null)
            {
                return false;
            }

            // All four components must match; Equals below compares identity instead.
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

        public bool Equals(BoolVectorTunable other)
        {
            if (other == null)
            {
                return false;
            }

            // Reference identity only: distinct tunables with equal components are not Equal.
            return Object.ReferenceEquals(other, this);
        }

        public override bool Equals(ITunable other)
        {
            return this.Equals(other as BoolVectorTunable);
        }

        /// <summary>
        /// Resets this instance to its default value.
        /// </summary>
        public override void ResetValueToDefaultCore()
        {
            BoolVectorTunable parent = this.InheritanceParent as BoolVectorTunable;

            if (parent != null)
            {
                this.X = parent.X;
                this.Y = parent.Y;
                this.Z = parent.Z;
                this.W = parent.W;
                return;
            }

            // Without a parent, InitialValue is indexed at 0 to 3 directly, so here it must hold
            // at least four entries, whereas the constructors copy only as many as exist.
            bool[] values = this.BoolVectorMember.InitialValue;
            this.X = values[0];
            this.Y = values[1];
            this.Z = values[2];
            this.W = values[3];
        }

        public override void Serialise(XmlWriter writer, bool serialiseDefaultTunables)
        {
            if (writer == null)
            {
                throw new SmartArgumentNullException(() => writer);
            }

            // Writes "True" or "False" via bool.ToString, in x, y, z, w order, as attributes of an
            // element the caller has opened.
            writer.WriteAttributeString("x", this.X.ToString());
            writer.WriteAttributeString("y", this.Y.ToString());
            writer.WriteAttributeString("z", this.Z.ToString());
            writer.WriteAttributeString("w", this.W.ToString());
        }
        #endregion

        #region Overrides
        protected override void InheritanceParentChanged(ITunable oldValue, ITunable newValue)
        {
            // The parent is watched per component, so the same four names are used to subscribe,
            // unsubscribe and notify.
            string[] propNames = new string[] { "X", "Y", "Z", "W" };

            if (oldValue != null)
            {
                foreach (string propName in propNames)
                {
                    PropertyChangedEventManager.RemoveHandler(oldValue, this.OnInheritedValueChanged, propName);
                }
            }

            // A null new parent only unsubscribes and keeps the current components.
            if (newValue != null)
            {
                BoolVectorTunable parent = newValue as BoolVectorTunable;
                if (parent == null)
                {
                    throw new NotSupportedException("Only the smae type can be an inheritance parent.");
                }

                foreach (string propName in propNames)
                {
                    PropertyChangedEventManager.AddHandler(parent, this.OnInheritedValueChanged, propName);
                }

                // A tunable still at its default copies all four fields directly and then raises a
                // change for each name.
                if (this.HasDefaultValue)
                {
                    _values[0] = parent.X;
                    _values[1] = parent.Y;
                    _values[2] = parent.Z;
                    _values[3] = parent.W;
                    foreach (string propName in propNames)
                    {
                        this.NotifyPropertyChanged(propName);
                    }
                }
            }
        }
        #endregion

        #region Private Functions
        /// <summary>
        /// Deserialises the specified XML.
        /// </summary>
        /// <param name="reader">The XmlReader supplying the data.</param>
        private void Deserialise(XmlReader reader, ILog log)
        {
            // A null reader leaves the initial values untouched.
            if (reader == null)
            {
                return;
            }

            // The line and position are captured, and IsEmptyElement is tested, before the loop
            // moves the reader onto attributes. IsEmptyElement only reports true while the reader
            // is on the element node, and this order keeps every message pointing at the start
            // tag.
            IXmlLineInfo lineInfo = reader as IXmlLineInfo;
            int line = lineInfo.LineNumber;
            int linePos = lineInfo.LinePosition;

            try
            {
                // These should be empty (we're favouring attributes).
                if (!reader.IsEmptyElement)
                {
                    string msg = StringTable.BoolVectorTunableInnerXmlError;
                    log.Warning(msg, line, linePos);
                }

                // attrRead counts recognised attribute names, including ones whose value failed to
                // parse; e.g. only x and z present gives 2 and logs the missing-data warning.
                int attrRead = 0;
                for (int n = 0; n < reader.AttributeCount; n++)
                {
                    // Attributes are visited by index and matched by exact, case-sensitive local
                    // name.
                    reader.MoveToAttribute(n);

                    string name = reader.LocalName;
                    string value = reader.Value;

                    if (String.Equals(name, "x"))
                    {
                        // The current component is passed as the fallback; a failed parse is
                        // logged with the attribute name and text, and result.Value is stored
                        // either way.
                        TryResult<bool> result = value.TryTo<bool>(_values[0]);
                        if (!result.Success)
                        {
                            string msg = StringTable.BoolVectorAttributeParseError;
                            log.Warning(msg, "x", value, line, linePos);
                        }

                        _values[0] = result.Value;
                        attrRead++;
                    }
                    else if (String.Equals(name, "y"))
                    {
                        TryResult<bool> result = value.TryTo<bool>(_values[1]);
                        if (!result.Success)
                        {
                            string msg = StringTable.BoolVectorAttributeParseError;
                            log.Warning(msg, "y", value, line, linePos);
                        }

                        _values[1] = result.Value;
                        attrRead++;
                    }
                    else if (String.Equals(name, "z"))
                    {
                        TryResult<bool> result = value.TryTo<bool>(_values[2]);
                        if (!result.Success)
                        {
                            string msg = StringTable.BoolVectorAttributeParseError;
                            log.Warning(msg, "z", value, line, linePos);
                        }

                        _values[2] = result.Value;
                        attrRead++;
                    }
                    else if (String.Equals(name, "w"))
                    {
                        TryResult<bool> result = value.TryTo<bool>(_values[3]);
                        if (!result.Success)
                        {
                            string msg = StringTable.BoolVectorAttributeParseError;
                            log.Warning(msg, "w", value, line, linePos);
                        }

                        _values[3] = result.Value;
                        attrRead++;
                    }
                    else
                    {
                        // Unknown attributes log a warning without naming the attribute and do not
                        // count toward the four.
                        string msg = StringTable.BoolVectorUnrecognisedAttributeError;
                        log.Warning(msg, line, linePos);
                    }
                }

                if (attrRead != 4)
                {
                    string msg = StringTable.BoolVectorTunableDataMissingError;
                    log.Warning(msg, line, linePos);
                }
            }
            catch (Exception ex)
            {
                // Any exception becomes a MetadataException carrying the element's location and
                // the original message, and the reader is then not skipped.
                string msg = StringTable.BoolVectorTunableDeserialiseError;
                throw new MetadataException(msg, line, linePos, ex.Message);
            }

            // Skips the rest of the element so the caller continues after it.
            reader.Skip();
        }

        /// <summary>
        /// Called whenever the value of a tunable that this one is inheriting from changes.
        /// </summary>
        private void OnInheritedValueChanged(object sender, PropertyChangedEventArgs e)
        {
            // Ignored once the vector has been edited locally.
            if (!this.HasDefaultValue)
            {
                return;
            }

            BoolVectorTunable parent = this.InheritanceParent as BoolVectorTunable;
            if (parent != null)
            {
                // A change to any single component on the parent copies all four, raising a
                // notification after each assignment.
                _values[0] = parent.X;
                this.NotifyPropertyChanged("X");
                _values[1] = parent.Y;
                this.NotifyPropertyChanged("Y");
                _values[2] = parent.Z;
                this.NotifyPropertyChanged("Z");
                _values[3] = parent.W;
                this.NotifyPropertyChanged("W");
            }
        }
        #endregion
    } // BoolVectorTunable
} // Metadata.Model
