using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Xml;
using LORVIVIO.Base.Logging;
using LORVIVIO.Editor;
using LORVIVIO.Editor.Model;
using LORVIVIO.Metadata.Model.Definitions.Members;
using LORVIVIO.Metadata.Model.Resources;

namespace LORVIVIO.Metadata.Model.Tunables
{
    /// <summary>
    /// The base of the array and map tunables: an ordered list of items made from the element
    /// type, each with a key for a map (none for an array), written as <c>&lt;Item&gt;</c>
    /// elements. While it holds its default value it shows copies of its inheritance parent's
    /// items.
    /// </summary>
    public abstract class DynamicTunableBase : TunableBase, IDynamicTunableParent
    {
        #region Fields
        /// <summary>
        /// The name of the attribute that holds a map item's key.
        /// </summary>
        internal const string KeyAttributeName = "key";

        /// <summary>
        /// The name of the element that holds an item.
        /// </summary>
        private const string ItemElementName = "Item";

        /// <summary>
        /// The private field used for the <see cref="ElementType"/> property.
        /// </summary>
        private IMember _elementType;

        /// <summary>
        /// The items, in order.
        /// </summary>
        private ModelCollection<ITunable> _items;

        /// <summary>
        /// The key of each item, at the item's index; null for an array's items.
        /// </summary>
        private List<string> _keys;

        /// <summary>
        /// The private field used for the <see cref="ItemKeys"/> property.
        /// </summary>
        private ReadOnlyCollection<string> _readOnlyKeys;

        /// <summary>
        /// The private field used for the <see cref="Tunables"/> property.
        /// </summary>
        private ReadOnlyModelCollection<ITunable> _readOnlyItems;
        #endregion Fields

        #region Constructors
        /// <summary>
        /// Initialises a new instance of the <see cref="DynamicTunableBase"/> class with no
        /// items.
        /// </summary>
        internal DynamicTunableBase(IMember member, IMember elementType, ITunableParent parent)
            : base(member, parent)
        {
            Initialise(elementType);
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="DynamicTunableBase"/> class with deep
        /// copies of another one's items.
        /// </summary>
        internal DynamicTunableBase(DynamicTunableBase other, ITunableParent parent)
            : base(other, parent)
        {
            Initialise(other._elementType);
            CopyItems(other, false);
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="DynamicTunableBase"/> class with the
        /// items read from the element the reader stands on; the reader is left past the
        /// element's end.
        /// </summary>
        internal DynamicTunableBase(
            XmlReader reader, IMember member, IMember elementType, ITunableParent parent, ILog log)
            : base(reader, member, parent)
        {
            Initialise(elementType);
            TunableChildren.ReadChildElements(reader, delegate
            {
                if (!String.Equals(reader.Name, ItemElementName))
                {
                    string line = TunableChildren.LineNumber(reader);
                    string pos = TunableChildren.LinePosition(reader);
                    log.Warning(UnknownElementError, Member.MetadataName, line, pos);
                    reader.Skip();
                    return;
                }

                string key = CreateKey(reader, log);
                ITunable item = new TunableFactory(this).Create(reader, _elementType, log);
                InsertItem(_items.Count, CheckCreated(item), key);
            });
        }
        #endregion Constructors

        #region Properties
        /// <summary>
        /// Gets the base path of the file the top-level tunable structure was loaded from.
        /// </summary>
        public string BasePath
        {
            get { return TunableStructure == null ? null : TunableStructure.BasePath; }
        }

        /// <summary>
        /// Gets the member that each item is an instance of.
        /// </summary>
        public IMember ElementType
        {
            get { return _elementType; }
        }

        /// <summary>
        /// Gets the number of items.
        /// </summary>
        public int ItemCount
        {
            get { return _items.Count; }
        }

        /// <summary>
        /// Gets the items, in order.
        /// </summary>
        public ReadOnlyModelCollection<ITunable> Tunables
        {
            get
            {
                if (_readOnlyItems == null)
                {
                    _readOnlyItems = _items.ToReadOnly();
                }

                return _readOnlyItems;
            }
        }

        /// <summary>
        /// Gets the message logged when the element holds an element that is not an item.
        /// </summary>
        internal abstract string UnknownElementError { get; }

        /// <summary>
        /// Gets the message of the exception thrown when an item can't be created.
        /// </summary>
        internal abstract string ItemCreationError { get; }

        /// <summary>
        /// Gets the key of each item, at the item's index.
        /// </summary>
        internal ReadOnlyCollection<string> ItemKeys
        {
            get { return _readOnlyKeys; }
        }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Adds a new item holding the element type's default value at the end.
        /// </summary>
        /// <returns>
        /// The new item.
        /// </returns>
        public ITunable AddNewItem()
        {
            return InsertNewItem(_items.Count);
        }

        /// <summary>
        /// Determines whether the specified tunable is of the same type and holds the same items
        /// as this one: for an array, pairwise in order; for a map, under the same keys.
        /// </summary>
        public override bool EqualByValue(ITunable other)
        {
            DynamicTunableBase dynamicOther = other as DynamicTunableBase;
            if (dynamicOther == null || dynamicOther.GetType() != GetType())
            {
                return false;
            }

            if (_items.Count != dynamicOther._items.Count)
            {
                return false;
            }

            for (int i = 0; i < _items.Count; i++)
            {
                int otherIndex = _keys[i] == null ? i : dynamicOther._keys.IndexOf(_keys[i]);
                if (otherIndex == -1 || !_items[i].EqualByValue(dynamicOther._items[otherIndex]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Determines whether the specified tunable is this instance.
        /// </summary>
        public override bool Equals(ITunable other)
        {
            return Object.ReferenceEquals(other, this);
        }

        /// <summary>
        /// Returns the index of the specified item; -1 when it is not one of the items.
        /// </summary>
        public int IndexOf(ITunable tunable)
        {
            return _items.IndexOf(tunable);
        }

        /// <summary>
        /// Inserts a new item holding the element type's default value at the specified index.
        /// </summary>
        /// <returns>
        /// The new item.
        /// </returns>
        public ITunable InsertNewItem(int index)
        {
            CheckInsertIndex(index);
            ITunable item = CheckCreated(new TunableFactory(this).Create(_elementType));
            InsertItem(index, item, CreateKey(null, null));
            OnItemsEdited();
            return item;
        }

        /// <summary>
        /// Inserts a new item read from the <c>&lt;Item&gt;</c> element the reader stands on at
        /// the specified index; the reader is left past the element's end.
        /// </summary>
        /// <returns>
        /// The new item.
        /// </returns>
        public ITunable InsertNewItem(int index, XmlReader reader, ILog log)
        {
            if (reader == null)
            {
                throw new SmartArgumentNullException(() => reader);
            }

            CheckInsertIndex(index);
            string key = CreateKey(reader, log);
            ITunable item = CheckCreated(new TunableFactory(this).Create(reader, _elementType, log));
            InsertItem(index, item, key);
            OnItemsEdited();
            return item;
        }

        /// <summary>
        /// Moves the item at the old index to the new index.
        /// </summary>
        public void MoveItem(int oldIndex, int newIndex)
        {
            ITunable item = _items[oldIndex];
            if (newIndex < 0 || newIndex >= _items.Count)
            {
                throw new ArgumentOutOfRangeException("newIndex");
            }

            if (oldIndex == newIndex)
            {
                return;
            }

            string key = _keys[oldIndex];
            _items.RemoveAt(oldIndex);
            _keys.RemoveAt(oldIndex);
            InsertItem(newIndex, item, key);
            OnItemsEdited();
        }

        /// <summary>
        /// Removes the specified item; nothing happens when it is not one of the items.
        /// </summary>
        public void RemoveItem(ITunable item)
        {
            int index = IndexOf(item);
            if (index != -1)
            {
                RemoveItemAt(index);
            }
        }

        /// <summary>
        /// Removes the item at the specified index.
        /// </summary>
        public void RemoveItemAt(int index)
        {
            _items.RemoveAt(index);
            _keys.RemoveAt(index);
            OnItemsEdited();
        }

        /// <summary>
        /// Replaces the items with copies of the inheritance parent's items, or with none.
        /// </summary>
        public override void ResetValueToDefaultCore()
        {
            _items.Clear();
            _keys.Clear();
            DynamicTunableBase parent = InheritanceParent as DynamicTunableBase;
            if (parent != null)
            {
                CopyItems(parent, true);
            }

            NotifyItemsChanged();
        }

        /// <summary>
        /// Writes each item as an <c>&lt;Item&gt;</c> element, with its key for a map.
        /// </summary>
        public override void Serialise(XmlWriter writer, bool serialiseDefaultTunables)
        {
            if (writer == null)
            {
                throw new SmartArgumentNullException(() => writer);
            }

            for (int i = 0; i < _items.Count; i++)
            {
                writer.WriteStartElement(ItemElementName);
                if (_keys[i] != null)
                {
                    writer.WriteAttributeString(KeyAttributeName, _keys[i]);
                }

                _items[i].Serialise(writer, serialiseDefaultTunables);
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Marks this tunable as holding a value of its own when any item holds one.
        /// </summary>
        public void UpdateHasDefaultValue()
        {
            if (TunableChildren.AnyOwnValue(_items))
            {
                HasDefaultValue = false;
            }
        }

        /// <summary>
        /// Validates this tunable; the items' results are added as child results when
        /// <paramref name="recursive"/> is set.
        /// </summary>
        public override ValidationResult Validate(bool recursive)
        {
            return TunableChildren.Validate(_items, recursive);
        }

        /// <summary>
        /// Returns the key of a new item: read from the reader when there is one, otherwise a
        /// fresh one; null for an array's items.
        /// </summary>
        internal virtual string CreateKey(XmlReader reader, ILog log)
        {
            return null;
        }

        /// <summary>
        /// Follows the new inheritance parent's items, and shows copies of them while this
        /// tunable holds its default value.
        /// </summary>
        protected override void InheritanceParentChanged(ITunable oldValue, ITunable newValue)
        {
            if (oldValue != null)
            {
                PropertyChangedEventManager.RemoveHandler(oldValue, OnInheritedItemsChanged, "Tunables");
            }

            if (newValue != null)
            {
                PropertyChangedEventManager.AddHandler(newValue, OnInheritedItemsChanged, "Tunables");
            }

            OnInheritedItemsChanged(newValue, null);
        }

        /// <summary>
        /// Throws when the index is not one an item can be inserted at.
        /// </summary>
        private void CheckInsertIndex(int index)
        {
            if (index < 0 || index > _items.Count)
            {
                throw new ArgumentOutOfRangeException("index");
            }
        }

        /// <summary>
        /// Returns the created item; throws when the element type has no tunable.
        /// </summary>
        private ITunable CheckCreated(ITunable item)
        {
            if (item == null)
            {
                string type = _elementType == null ? String.Empty : _elementType.TypeName;
                throw new MetadataException(ItemCreationError, type);
            }

            return item;
        }

        /// <summary>
        /// Adds deep copies of the other tunable's items and keys at the end; the copies are
        /// marked as holding inherited values when <paramref name="inherited"/> is set.
        /// </summary>
        private void CopyItems(DynamicTunableBase other, bool inherited)
        {
            for (int i = 0; i < other._items.Count; i++)
            {
                ITunable copy = TunableChildren.Copy(other._items[i], this);
                if (inherited)
                {
                    copy.HasDefaultValue = true;
                }

                InsertItem(_items.Count, copy, other._keys[i]);
            }
        }

        /// <summary>
        /// Creates the collections with no items.
        /// </summary>
        private void Initialise(IMember elementType)
        {
            _elementType = elementType;
            _items = new ModelCollection<ITunable>(this);
            _keys = new List<string>();
            _readOnlyKeys = _keys.AsReadOnly();
        }

        /// <summary>
        /// Inserts the item with its key at the specified index.
        /// </summary>
        private void InsertItem(int index, ITunable item, string key)
        {
            _items.Insert(index, item);
            _keys.Insert(index, key);
        }

        /// <summary>
        /// Shows copies of the inheritance parent's items while this tunable holds its default
        /// value.
        /// </summary>
        private void OnInheritedItemsChanged(object sender, PropertyChangedEventArgs e)
        {
            if (HasDefaultValue)
            {
                ResetValueToDefaultCore();
            }
        }

        /// <summary>
        /// Marks the items as this tunable's own value and raises their change.
        /// </summary>
        private void OnItemsEdited()
        {
            HasDefaultValue = false;
            NotifyItemsChanged();
        }

        /// <summary>
        /// Raises the change of the items and of their count.
        /// </summary>
        private void NotifyItemsChanged()
        {
            NotifyPropertyChanged("Tunables");
            NotifyPropertyChanged("ItemCount");
        }
        #endregion Methods
    } // LORVIVIO.Metadata.Model.Tunables.DynamicTunableBase {Class}
} // LORVIVIO.Metadata.Model.Tunables {Namespace}
