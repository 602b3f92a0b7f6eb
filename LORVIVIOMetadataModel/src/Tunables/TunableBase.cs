using System;
using System.Runtime.CompilerServices;
using System.Xml;
using LORVIVIO.Editor.Model;
using LORVIVIO.Metadata.Model.Definitions;
using LORVIVIO.Metadata.Model.Definitions.Members;

namespace LORVIVIO.Metadata.Model.Tunables
{
    /// <summary>
    /// The base of every tunable: the member it is an instance of, its parent, whether it holds
    /// its member's default (or inherited) value, and its inheritance parent.
    /// </summary>
    public abstract class TunableBase : ModelBase, ITunable
    {
        #region Fields
        /// <summary>
        /// The private field used for the <see cref="HasDefaultValue"/> property.
        /// </summary>
        private bool _hasDefaultValue;

        /// <summary>
        /// The private field used for the <see cref="InheritanceParent"/> property.
        /// </summary>
        private ITunable _inheritanceParent;

        /// <summary>
        /// The private field used for the <see cref="IsLocked"/> property.
        /// </summary>
        private bool _isLocked;

        /// <summary>
        /// The private field used for the <see cref="Member"/> property.
        /// </summary>
        private IMember _member;

        /// <summary>
        /// The private field used for the <see cref="Parent"/> property.
        /// </summary>
        private ITunableParent _parent;
        #endregion Fields

        #region Constructors
        /// <summary>
        /// Initialises a new instance of the <see cref="TunableBase"/> class holding the
        /// member's default value.
        /// </summary>
        protected TunableBase(IMember member, ITunableParent parent)
        {
            _member = member;
            _parent = parent;
            _hasDefaultValue = true;
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="TunableBase"/> class as a copy of
        /// another tunable.
        /// </summary>
        protected TunableBase(TunableBase other, ITunableParent parent)
        {
            _member = other._member;
            _parent = parent;
            _hasDefaultValue = other._hasDefaultValue;
            _isLocked = other._isLocked;
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="TunableBase"/> class whose value is
        /// read from a file.
        /// </summary>
        protected TunableBase(XmlReader reader, IMember member, ITunableParent parent)
        {
            _member = member;
            _parent = parent;
            _hasDefaultValue = false;
        }
        #endregion Constructors

        #region Properties
        /// <summary>
        /// Gets a value indicating whether this tunable can inherit its value.
        /// </summary>
        public bool CanInheritValue
        {
            get { return _inheritanceParent != null; }
        }

        /// <summary>
        /// Gets the dictionary of the definitions this tunable's structure comes from.
        /// </summary>
        public IDefinitionDictionary Dictionary
        {
            get { return TunableStructure.Definition.Dictionary; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this tunable holds its member's default
        /// value or its inheritance parent's value, rather than one of its own.
        /// </summary>
        public bool HasDefaultValue
        {
            get
            {
                return _hasDefaultValue;
            }

            set
            {
                if (base.SetProperty(ref _hasDefaultValue, value) && _parent != null)
                {
                    _parent.UpdateHasDefaultValue();
                }
            }
        }

        /// <summary>
        /// Gets the depth of the inheritance hierarchy of this tunable's structure.
        /// </summary>
        public int InheritanceHierarchyDepth
        {
            get { return TunableStructure == null ? 0 : TunableStructure.InheritanceHierarchyDepth; }
        }

        /// <summary>
        /// Gets the number of inheritance parents above this tunable.
        /// </summary>
        public int InheritanceLevel
        {
            get { return _inheritanceParent == null ? 0 : _inheritanceParent.InheritanceLevel + 1; }
        }

        /// <summary>
        /// Gets the tunable this one inherits its value from; null when there is none.
        /// </summary>
        public ITunable InheritanceParent
        {
            get { return _inheritanceParent; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this tunable is locked.
        /// </summary>
        public bool IsLocked
        {
            get { return _isLocked; }
            set { base.SetProperty(ref _isLocked, value); }
        }

        /// <summary>
        /// Gets the member this tunable is an instance of.
        /// </summary>
        public IMember Member
        {
            get { return _member; }
        }

        /// <summary>
        /// Gets the parent that holds this tunable.
        /// </summary>
        public override IModel Parent
        {
            get { return _parent; }
        }

        /// <summary>
        /// Gets the top-level tunable structure.
        /// </summary>
        public TunableStructure TunableStructure
        {
            get { return _parent == null ? null : _parent.TunableStructure; }
        }

        /// <summary>
        /// Gets how many levels up the inheritance tree the value comes from: 0 for a value of
        /// its own, -1 when no tunable provides one.
        /// </summary>
        public int ValueSourceInheritanceLevel
        {
            get
            {
                if (!_hasDefaultValue)
                {
                    return 0;
                }

                int level = _inheritanceParent == null ? -1 : _inheritanceParent.ValueSourceInheritanceLevel;
                return level == -1 ? -1 : level + 1;
            }
        }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Returns a new instance that is a clone of this instance.
        /// </summary>
        public ITunable Clone()
        {
            return (ITunable)DeepClone();
        }

        /// <summary>
        /// Determines whether the specified tunable has the same value as this one.
        /// </summary>
        public abstract bool EqualByValue(ITunable other);

        /// <summary>
        /// Determines whether the specified tunable is equal to this one.
        /// </summary>
        public abstract bool Equals(ITunable other);

        /// <summary>
        /// Resets the value to its inherited or default one, and marks it as such.
        /// </summary>
        public void ResetValueToDefault()
        {
            ResetValueToDefaultCore();
            HasDefaultValue = true;
        }

        /// <summary>
        /// Sets the value to its inherited or default one.
        /// </summary>
        public abstract void ResetValueToDefaultCore();

        /// <summary>
        /// Serialises this tunable into the element that the caller has started.
        /// </summary>
        public abstract void Serialise(XmlWriter writer, bool serialiseDefaultTunables);

        /// <summary>
        /// Sets the tunable this one inherits its value from.
        /// </summary>
        internal void SetInheritanceParent(ITunable parent)
        {
            if (Object.ReferenceEquals(parent, _inheritanceParent))
            {
                return;
            }

            ITunable oldValue = _inheritanceParent;
            _inheritanceParent = parent;
            InheritanceParentChanged(oldValue, parent);
            NotifyPropertyChanged("InheritanceParent");
        }

        /// <summary>
        /// Called when the inheritance parent changes, after it has been stored; the new one is
        /// null when the inheritance parent is cleared.
        /// </summary>
        protected abstract void InheritanceParentChanged(ITunable oldValue, ITunable newValue);

        /// <summary>
        /// Stores a value of this tunable and, when it changed, raises the property change and
        /// marks the value as this tunable's own.
        /// </summary>
        protected new bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (!base.SetProperty(ref field, value, propertyName))
            {
                return false;
            }

            HasDefaultValue = false;
            return true;
        }
        #endregion Methods
    } // LORVIVIO.Metadata.Model.Tunables.TunableBase {Class}
} // LORVIVIO.Metadata.Model.Tunables {Namespace}
