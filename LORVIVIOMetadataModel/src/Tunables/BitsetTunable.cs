/*
 * Holds a bitset tunable in one of two forms, chosen by the member's NumBits. In item mode
 * (NumBits > 0) the state is a list of named BitsetItem entries, each checked or unchecked. In
 * value mode it is a single 64-bit Value built by OR-ing flags. The member constructor and
 * ResetValueToDefaultCore both derive that state from the member's InitialValue string, split on
 * '|' and spaces; the XML constructor builds the same item list and then lets Deserialise apply
 * the file's content. Serialise writes either the checked item names as text or the Value as hex.
 * While HasDefaultValue is set, the tunable follows a same-type inheritance parent's Value and
 * links each item to the parent's item of the same name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using LORVIVIO.Base;
using LORVIVIO.Base.Extensions;
using LORVIVIO.Base.Logging;
using LORVIVIO.Editor;
using LORVIVIO.Editor.Model;
using LORVIVIO.Metadata.Model.Definitions;
using LORVIVIO.Metadata.Model.Definitions.Members;
using System.Xml;

namespace LORVIVIO.Metadata.Model.Tunables
{
    /// <summary>
    /// Metadata Bitset Tunable implementation.
    /// </summary>
    public class BitsetTunable : TunableBase
    {

        #region Fields
        /// <summary>
        /// Private field for the <see cref="Value"/> property.
        /// </summary>
        private ulong _value;

        /// <summary>
        /// Private field for the bitset items.
        /// </summary>
        private List<BitsetItem> _items;
        #endregion

        #region Constructor(s)
        /// <summary>
        /// Initialises a new instance of the <see cref="BitsetTunable"/> class.
        /// </summary>
        public BitsetTunable(BitsetMember member, ITunableParent parent)
            : base(member, parent)
        {
            // Items exist only in item mode; in value mode the list stays empty, so the item-count
            // check in EqualByValue passes trivially and only Value decides.
            _items = new List<BitsetItem>();

            IEnumeration memberValues = member.Values;
            // Flags may be separated by '|' or spaces, so "A|B C" yields A, B and C;
            // ResetValueToDefaultCore splits InitialValue the same way.
            string[] flags = member.InitialValue.SafeSplit(new char[] { '|', ' ' }, true);

            if (member.NumBits > 0)
            {
                // Only the text after the last ':' names a bit, so "Flags:FAST" and "FAST" both
                // mark the item called FAST as checked; the set makes a repeated flag harmless.
                HashSet<string> checkedValues = new HashSet<string>();
                foreach (string flag in flags)
                {
                    int index = flag.LastIndexOf(':');
                    if (index == -1)
                    {
                        checkedValues.Add(flag);
                    }
                    else
                    {
                        checkedValues.Add(flag.Substring(index + 1));
                    }
                }

                // bitValue starts at -1 so the first increment gives 0. When an enum constant
                // supplies its own Value, later unnamed bits count on from it: constants valued 0
                // and 4 followed by an unnamed third bit give 0, 4 and 5.
                long bitValue = -1;
                for (int n = 0; n < member.NumBits; n++)
                {
                    bitValue += 1;
                    string name = null;
                    bool associatedWithEnumValue = false;
                    // The n-th enum constant names bit n; a constant list shorter than NumBits, or
                    // a null entry, leaves those bits unnamed.
                    if (memberValues != null && memberValues.EnumConstants.Count > n)
                    {
                        IEnumConstant value = memberValues.EnumConstants[n];
                        if (value != null)
                        {
                            name = value.Name;
                            bitValue = value.Value;
                            associatedWithEnumValue = true;
                        }
                    }

                    if (name == null)
                    {
                        // Unnamed bits get a four-digit hex name from their index, e.g. n = 10
                        // gives "0x000A", and that name can be listed in InitialValue to check the
                        // bit.
                        name = "0x" + n.ToStringInvariant("X4");
                    }

                    bool isChecked = false;
                    if (checkedValues.Contains(name))
                    {
                        isChecked = true;
                    }

                    _items.Add(
                        new BitsetItem(name, isChecked, isChecked, this)
                        {
                            AssociatedWithEnumValue = associatedWithEnumValue,
                            Value = bitValue
                        });
                }

                // Item mode ends here, so _value keeps its default of 0.
                return;
            }

            // Value mode: a flag that names an enum constant sets the bit at that constant's
            // index, not its Value, and any other flag is parsed as a number, with a failed parse
            // adding nothing; e.g. "A|8" with A at index 1 gives 2 | 8 = 10.
            ulong result = 0;
            foreach (string flag in flags)
            {
                ulong flagVal = 0;
                bool foundInEnum = false;
                if (memberValues != null)
                {
                    int idx = memberValues.GetIndexOf(flag);
                    if (idx != -1)
                    {
                        foundInEnum = true;
                        flagVal = (ulong)1 << idx;
                    }
                }

                if (!foundInEnum)
                {
                    TryResult<ulong> parsedVal = flag.TryTo<ulong>(0);
                    if (parsedVal.Success)
                    {
                        flagVal = parsedVal.Value;
                    }
                }

                result |= flagVal;
            }

            _value = result;
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="BitsetTunable"/> class.
        /// </summary>
        public BitsetTunable(BitsetTunable other, ITunableParent parent)
            : base(other, parent)
        {
            _value = other._value;

            _items = new List<BitsetItem>();
            foreach (BitsetItem item in other.Items)
            {
                // Each source item is rebuilt as a new BitsetItem with this tunable as its owner,
                // rather than the source's items being shared.
                _items.Add(new BitsetItem(item, this));
            }
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="BitsetTunable"/> class.
        /// </summary>
        public BitsetTunable(XmlReader reader, BitsetMember member, ITunableParent parent, ILog log)
            : base(reader, member, parent)
        {
            // Item mode follows the same naming and bitValue rules as the member constructor;
            // value mode sets nothing here because Deserialise reads the number straight from the
            // element.
            _items = new List<BitsetItem>();

            IEnumeration memberValues = member.Values;
            string[] flags = member.InitialValue.SafeSplit(new char[] { '|', ' ' }, true);
            int numBits = member.NumBits;

            if (numBits > 0)
            {
                // As in the member constructor, only the text after the last ':' is kept as an
                // item name.
                HashSet<string> checkedValues = new HashSet<string>();
                foreach (string flag in flags)
                {
                    int index = flag.LastIndexOf(':');
                    if (index == -1)
                    {
                        checkedValues.Add(flag);
                    }
                    else
                    {
                        checkedValues.Add(flag.Substring(index + 1));
                    }
                }

                long bitValue = -1;
                for (int n = 0; n < numBits; n++)
                {
                    bitValue += 1;
                    string name = null;
                    bool associatedWithEnumValue = false;
                    if (memberValues != null && memberValues.EnumConstants.Count > n)
                    {
                        IEnumConstant value = memberValues.EnumConstants[n];
                        if (value != null)
                        {
                            name = value.Name;
                            bitValue = value.Value;
                            associatedWithEnumValue = true;
                        }
                    }

                    if (name == null)
                    {
                        name = "0x" + n.ToStringInvariant("X4");
                    }

                    bool isChecked = false;
                    if (checkedValues.Contains(name))
                    {
                        isChecked = true;
                    }

                    _items.Add(
                        new BitsetItem(name, false, isChecked, this)
                        {
                            AssociatedWithEnumValue = associatedWithEnumValue,
                            Value = bitValue
                        });
                }
            }

            // Must run after the item list is built, because Deserialise matches the XML's names
            // against _items and uses BitsetMember to pick the mode.
            this.Deserialise(reader);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Returns the typed member; when Member is not a BitsetMember, every call builds a new
        /// BitsetMember from the structure's definition, so two calls need not return the same
        /// instance.
        /// </summary>
        public BitsetMember BitsetMember
        {
            get
            {
                BitsetMember bitsetMember = this.Member as BitsetMember;
                if (bitsetMember != null)
                {
                    return bitsetMember;
                }

                return new BitsetMember(this.TunableStructure.Definition);
            }
        }

        /// <summary>
        /// Gets the bitset items.
        /// </summary>
        public List<BitsetItem> Items
        {
            get { return _items; }
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public ulong Value
        {
            get { return _value; }
            set { this.SetProperty(ref _value, value); }
        }

        /// <summary>
        /// Finds a bitset item by name.
        /// </summary>
        public BitsetItem this[string name]
        {
            // Linear, case-sensitive ordinal search that returns the first item whose Name
            // matches, or null; EqualByValue and inheritance linking use it to pair items by name.
            get
            {
                foreach (BitsetItem item in _items)
                {
                    if (String.Equals(item.Name, name))
                    {
                        return item;
                    }
                }

                return null;
            }
        }
        #endregion

        #region Method(s)
        /// <summary>
        /// Clones this <see cref="BitsetTunable"/> instance.
        /// </summary>
        public new BitsetTunable Clone()
        {
            return new BitsetTunable(this, this.TunableStructure);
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
            return this.EqualByValue(other as BitsetTunable);
        }

        /// <summary>
        /// Determines whether this tunables value is equal to the given tunables value.
        /// </summary>
        public bool EqualByValue(BitsetTunable other)
        {
            if (other == null)
            {
                return false;
            }

            // Compares Value first, then pairs items by name and compares only IsChecked; the
            // items' own bit Values are not part of the comparison.
            if (this.Value != other.Value)
            {
                return false;
            }

            if (this.Items.Count != other.Items.Count)
            {
                return false;
            }

            foreach (BitsetItem thisItem in this.Items)
            {
                BitsetItem otherItem = other[thisItem.Name];
                if (otherItem == null)
                {
                    return false;
                }

                if (otherItem.IsChecked !=thisItem.IsChecked)
                {
                    return false;
                }
            }

            return true;
        }

        public bool Equals(BitsetTunable other)
        {
            if (other == null)
            {
                return false;
            }

            // Identity only: two distinct tunables holding equal values are not Equal;
            // EqualByValue compares contents.
            return Object.ReferenceEquals(other, this);
        }

        public override bool Equals(ITunable other)
        {
            return this.Equals(other as BitsetTunable);
        }

        /// <summary>
        /// Resets this instance to its default value.
        /// </summary>
        public override void ResetValueToDefaultCore()
        {
            // parent is used only in value mode; in item mode each item restores its own default
            // state, whatever the inheritance parent is.
            BitsetTunable parent = this.InheritanceParent as BitsetTunable;

            if (this.BitsetMember.NumBits > 0)
            {
                _items.ForEach(i => i.SetToDefaultState());
                return;
            }

            if (parent != null)
            {
                this.Value = parent.Value;
            }
            else
            {
                // Recomputes the value from InitialValue with the same enum-index-or-number rule
                // as the member constructor, so a reset matches a freshly created tunable.
                IEnumeration memberValues = this.BitsetMember.Values;

                string[] flags = this.BitsetMember.InitialValue.SafeSplit(new char[] { '|', ' ' }, true);
                UInt64 result = 0;
                foreach (string flag in flags)
                {
                    UInt64 flagVal = 0;
                    bool foundInEnum = false;

                    if (memberValues != null)
                    {
                        int index = memberValues.GetIndexOf(flag);
                        if (index != -1)
                        {
                            foundInEnum = true;
                            flagVal = (UInt64)1 << index;
                        }
                    }

                    if (!foundInEnum)
                    {
                        TryResult<ulong> parsedVal = flag.TryTo<ulong>(0);
                        if (parsedVal.Success)
                        {
                            flagVal = parsedVal.Value;
                        }
                    }

                    result |= flagVal;
                }
                this.Value = result;
            }
        }

        public override void Serialise(XmlWriter writer, bool serialiseDefaultTunables)
        {
            if (writer == null)
            {
                throw new SmartArgumentNullException(() => writer);
            }

            // Item mode writes the checked names joined by single spaces as element text, e.g. "A
            // C"; with nothing checked, no text is written at all.
            if (this.BitsetMember.NumBits > 0)
            {
                List<String> checkedBits = new List<String>();
                foreach (BitsetItem item in _items)
                {
                    if (item.IsChecked)
                    {
                        checkedBits.Add(item.Name);
                    }
                }

                string value = String.Join(" ", checkedBits);
                if (!String.IsNullOrEmpty(value))
                {
                    writer.WriteString(value);
                }
            }
            else
            {
                // Value mode writes uppercase hex without leading zeros and derives bits from the
                // digit count: 0x1F0 has three digits, so bits is 12, and 0 gives "0x0" with bits
                // 4. The attributes come before the text because XmlWriter accepts attributes only
                // while the start tag is open.
                string hexString = "0x" + _value.ToStringInvariant("X");
                string writeString = hexString ?? "0x0";
                int numBits = (hexString.Length - 2) * 4;

                writer.WriteAttributeString("bits", numBits.ToStringInvariant());
                writer.WriteAttributeString("content", "int_array");
                writer.WriteString(writeString);
            }
        }
        #endregion

        #region Overrides
        protected override void InheritanceParentChanged(ITunable oldValue, ITunable newValue)
        {
            string propName = "Value";

            if (oldValue != null)
            {
                // Detaches from the previous parent first, so that parent's Value changes no
                // longer reach this tunable.
                PropertyChangedEventManager.RemoveHandler(oldValue, this.OnInheritedValueChanged, propName);
            }

            // With no new parent, every item is unlinked from its parent item as well, and the
            // current value is kept.
            if (newValue == null)
            {
                foreach (BitsetItem item in _items)
                {
                    item.InheritanceParentChanged(null);
                }

                return;
            }

            // Takes the parent from InheritanceParent rather than newValue, and rejects any parent
            // that is not a BitsetTunable.
            BitsetTunable parent = this.InheritanceParent as BitsetTunable;
            if (parent == null)
            {
                throw new NotSupportedException("Only the same type can be an inheritance parent.");
            }

            PropertyChangedEventManager.AddHandler(parent, this.OnInheritedValueChanged, propName);

            // Only a tunable still at its default takes the parent's state. Items are linked to
            // the parent's items by name, and unmatched items are left as they are. Value is then
            // copied and announced as changed.
            if (this.HasDefaultValue)
            {
                foreach (BitsetItem thisItem in _items)
                {
                    BitsetItem otherItem = parent[thisItem.Name];
                    if (otherItem != null)
                    {
                        thisItem.InheritanceParentChanged(otherItem);
                    }
                }

                _value = parent.Value;
                this.NotifyPropertyChanged(propName);
            }
        }
        #endregion

        #region Private Functions
        /// <summary>
        /// Deserialises the specified XML.
        /// </summary>
        /// <param name="reader">The XmlReader supplying the data.</param>
        private void Deserialise(XmlReader reader)
        {
            // A null reader leaves the state set up by the constructor in place.
            if (reader == null)
            {
                return;
            }

            if (this.BitsetMember.NumBits <= 0)
            {
                // Value mode reads the element text as a ulong, falling back to 0 when it does not
                // convert.
                _value = reader.ReadElementContentAsString().To<ulong>(0);
            }
            else
            {
                // In item mode a value attribute is accepted only for the fixed bitset types,
                // where the whole element is skipped and items keep the states they were built
                // with; any other type throws.
                string attr = reader.GetAttribute("value");
                if (attr != null)
                {
                    switch (this.BitsetMember.Type)
                    {
                        case BitsetType.Fixed8:
                        case BitsetType.Fixed16:
                        case BitsetType.Fixed32:
                        case BitsetType.Fixed:
                            reader.Skip();
                            return;

                        default:
                            throw new MetadataException(
                                "Bitsets only support the value attribute on fixed types.");
                    }
                }

                // The text is split on spaces, and each token checks the first item with exactly
                // that name. Unknown tokens are ignored, and no item is ever unchecked here. The
                // undo engine is suspended for the using block that covers these load-time
                // changes.
                string value = reader.ReadElementContentAsString();
                if (value != null)
                {
                    using (new SuspendUndoEngine(this.UndoEngine))
                    {
                        string[] values = value.SafeSplit(' ', true);
                        foreach (string content in values)
                        {
                            foreach (BitsetItem item in _items)
                            {
                                if (String.Equals(item.Name, content))
                                {
                                    item.IsChecked = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called whenever the value of a tunable that this one is inheriting from changes.
        /// </summary>
        private void OnInheritedValueChanged(object sender, PropertyChangedEventArgs e)
        {
            // Once the value has been changed locally, parent changes are ignored; otherwise the
            // parent's Value is copied into the field and the change notification is raised here.
            if (!this.HasDefaultValue)
            {
                return;
            }

            BitsetTunable parent = this.InheritanceParent as BitsetTunable;
            if (parent != null)
            {
                _value = parent.Value;
                this.NotifyPropertyChanged("Value");
            }
        }
        #endregion
    } // BitsetTunable
} // Metadata.Model
