using System;
using System.ComponentModel;
using LORVIVIO.Editor.Model;

namespace LORVIVIO.Metadata.Model.Tunables
{
    /// <summary>
    /// One named bit of a <see cref="BitsetTunable"/> whose member has a fixed number of bits.
    /// </summary>
    public class BitsetItem : ModelBase
    {
        #region Fields
        /// <summary>
        /// The private field used for the <see cref="AssociatedWithEnumValue"/> property.
        /// </summary>
        private bool _associatedWithEnumValue;

        /// <summary>
        /// The state this item takes when reset and there is no inheritance parent.
        /// </summary>
        private bool _defaultState;

        /// <summary>
        /// The item of the owner's inheritance parent that this item follows.
        /// </summary>
        private BitsetItem _inheritanceParent;

        /// <summary>
        /// The private field used for the <see cref="IsChecked"/> property.
        /// </summary>
        private bool _isChecked;

        /// <summary>
        /// The private field used for the <see cref="Name"/> property.
        /// </summary>
        private string _name;

        /// <summary>
        /// The bitset tunable this item belongs to.
        /// </summary>
        private BitsetTunable _owner;

        /// <summary>
        /// The private field used for the <see cref="Value"/> property.
        /// </summary>
        private long _value;
        #endregion

        #region Constructor(s)
        /// <summary>
        /// Initialises a new instance of the <see cref="BitsetItem"/> class.
        /// </summary>
        /// <param name="name">
        /// The name of the bit.
        /// </param>
        /// <param name="isChecked">
        /// A value indicating whether the bit is set.
        /// </param>
        /// <param name="defaultState">
        /// The state the bit takes when reset and there is no inheritance parent.
        /// </param>
        /// <param name="owner">
        /// The bitset tunable this item belongs to.
        /// </param>
        public BitsetItem(string name, bool isChecked, bool defaultState, BitsetTunable owner)
        {
            _name = name;
            _isChecked = isChecked;
            _defaultState = defaultState;
            _owner = owner;
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="BitsetItem"/> class as a copy of
        /// another item.
        /// </summary>
        /// <param name="other">
        /// The item to copy.
        /// </param>
        /// <param name="owner">
        /// The bitset tunable the new item belongs to.
        /// </param>
        public BitsetItem(BitsetItem other, BitsetTunable owner)
        {
            _name = other._name;
            _isChecked = other._isChecked;
            _defaultState = other._defaultState;
            _associatedWithEnumValue = other._associatedWithEnumValue;
            _value = other._value;
            _owner = owner;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets a value indicating whether the name of this item comes from a constant
        /// of the member's enumeration.
        /// </summary>
        public bool AssociatedWithEnumValue
        {
            get { return _associatedWithEnumValue; }
            set { SetProperty(ref _associatedWithEnumValue, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this bit is set. Setting it gives the owner
        /// a value of its own.
        /// </summary>
        public bool IsChecked
        {
            get
            {
                return _isChecked;
            }

            set
            {
                if (SetProperty(ref _isChecked, value) && _owner != null)
                {
                    _owner.HasDefaultValue = false;
                }
            }
        }

        /// <summary>
        /// Gets the name of this bit.
        /// </summary>
        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Gets or sets the value of this bit.
        /// </summary>
        public long Value
        {
            get { return _value; }
            set { SetProperty(ref _value, value); }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Called when the owner's inheritance parent changes while the owner has its default
        /// value: takes the state of the matching item of the new parent and follows its later
        /// changes.
        /// </summary>
        /// <param name="parent">
        /// The matching item of the owner's new inheritance parent.
        /// </param>
        public void InheritanceParentChanged(BitsetItem parent)
        {
            const string Property = "IsChecked";
            if (_inheritanceParent != null)
            {
                PropertyChangedEventManager.RemoveHandler(
                    _inheritanceParent, OnInheritedValueChanged, Property);
            }

            _inheritanceParent = parent;
            if (parent == null)
            {
                return;
            }

            PropertyChangedEventManager.AddHandler(parent, OnInheritedValueChanged, Property);
            if (_owner == null || _owner.HasDefaultValue)
            {
                SetCheckedState(parent.IsChecked);
            }
        }

        /// <summary>
        /// Sets this bit to the state of its inheritance parent, or to its default state when
        /// there is none.
        /// </summary>
        public void SetToDefaultState()
        {
            SetCheckedState(_inheritanceParent == null ? _defaultState : _inheritanceParent.IsChecked);
        }

        /// <summary>
        /// Called when the state of the inheritance parent's item changes.
        /// </summary>
        /// <param name="sender">
        /// The item whose state changed.
        /// </param>
        /// <param name="e">
        /// The property changed event data.
        /// </param>
        private void OnInheritedValueChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_inheritanceParent == null || (_owner != null && !_owner.HasDefaultValue))
            {
                return;
            }

            SetCheckedState(_inheritanceParent.IsChecked);
        }

        /// <summary>
        /// Sets the state of this bit without giving the owner a value of its own.
        /// </summary>
        /// <param name="state">
        /// The new state.
        /// </param>
        private void SetCheckedState(bool state)
        {
            if (_isChecked == state)
            {
                return;
            }

            _isChecked = state;
            NotifyPropertyChanged("IsChecked");
        }
        #endregion
    } // LORVIVIO.Metadata.Model.Tunables.BitsetItem {Class}
} // LORVIVIO.Metadata.Model.Tunables {Namespace}
