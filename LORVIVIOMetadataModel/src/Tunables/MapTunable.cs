using System;
using System.Collections.Generic;
using System.Xml;
using LORVIVIO.Base.Extensions;
using LORVIVIO.Base.Logging;
using LORVIVIO.Metadata.Model.Definitions.Members;
using LORVIVIO.Metadata.Model.Resources;

namespace LORVIVIO.Metadata.Model.Tunables
{
    /// <summary>
    /// The tunable of a map member: an ordered list of items made from the map's element type,
    /// each under a unique string key, written as <c>&lt;Item key="..."&gt;</c> elements.
    /// </summary>
    public class MapTunable : DynamicTunableBase
    {
        #region Fields
        /// <summary>
        /// The start of the keys given to new items.
        /// </summary>
        private const string NewKeyPrefix = "Item";
        #endregion Fields

        #region Constructors
        /// <summary>
        /// Initialises a new instance of the <see cref="MapTunable"/> class with no items.
        /// </summary>
        /// <param name="member">
        /// The map member this tunable is an instance of.
        /// </param>
        /// <param name="parent">
        /// The parent that holds this tunable.
        /// </param>
        public MapTunable(MapMember member, ITunableParent parent)
            : base(member, member.ElementType, parent)
        {
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="MapTunable"/> class with deep copies of
        /// another one's items and their keys.
        /// </summary>
        /// <param name="other">
        /// The tunable to copy.
        /// </param>
        /// <param name="parent">
        /// The parent that holds the new tunable.
        /// </param>
        public MapTunable(MapTunable other, ITunableParent parent)
            : base(other, parent)
        {
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="MapTunable"/> class with the items read
        /// from the element the reader stands on; the reader is left past the element's end.
        /// </summary>
        /// <param name="reader">
        /// The reader standing on the map's element.
        /// </param>
        /// <param name="member">
        /// The map member this tunable is an instance of.
        /// </param>
        /// <param name="parent">
        /// The parent that holds this tunable.
        /// </param>
        /// <param name="log">
        /// The log that problems in the data are written to.
        /// </param>
        public MapTunable(XmlReader reader, MapMember member, ITunableParent parent, ILog log)
            : base(reader, member, member.ElementType, parent, log)
        {
        }
        #endregion Constructors

        #region Properties
        /// <summary>
        /// Gets the keys of the items, in order.
        /// </summary>
        public IEnumerable<string> Keys
        {
            get { return ItemKeys; }
        }

        /// <summary>
        /// Gets the map member this tunable is an instance of.
        /// </summary>
        public MapMember MapMember
        {
            get { return Member as MapMember; }
        }

        /// <summary>
        /// Gets the message of the exception thrown when an item can't be created.
        /// </summary>
        internal override string ItemCreationError
        {
            get { return StringTable.MapChildCreationError; }
        }

        /// <summary>
        /// Gets the message logged when the element holds an element that is not an item.
        /// </summary>
        internal override string UnknownElementError
        {
            get { return StringTable.MapItemError; }
        }
        #endregion Properties

        #region Indexers
        /// <summary>
        /// Gets the item with the specified key; null when there is none.
        /// </summary>
        public ITunable this[string key]
        {
            get
            {
                int index = key == null ? -1 : ItemKeys.IndexOf(key);
                return index == -1 ? null : Tunables[index];
            }
        }

        /// <summary>
        /// Gets the key of the specified item; null when it is not one of the items.
        /// </summary>
        public string this[ITunable item]
        {
            get
            {
                int index = IndexOf(item);
                return index == -1 ? null : ItemKeys[index];
            }
        }
        #endregion Indexers

        #region Methods
        /// <summary>
        /// Creates a deep copy of this tunable, held by the same parent.
        /// </summary>
        public new MapTunable Clone()
        {
            return new MapTunable(this, Parent as ITunableParent);
        }

        /// <summary>
        /// Creates a deep copy of this tunable.
        /// </summary>
        public override object DeepClone()
        {
            return Clone();
        }

        /// <summary>
        /// Returns the key of a new item: the reader's <c>key</c> attribute when there is a
        /// reader and no item has that key yet, otherwise a fresh one (warned about when the
        /// reader's could not be used).
        /// </summary>
        internal override string CreateKey(XmlReader reader, ILog log)
        {
            if (reader != null)
            {
                string key = reader.GetAttribute(KeyAttributeName);
                if (!String.IsNullOrEmpty(key) && this[key] == null)
                {
                    return key;
                }

                string line = TunableChildren.LineNumber(reader);
                string pos = TunableChildren.LinePosition(reader);
                log.Warning(StringTable.MapItemError, Member.MetadataName, line, pos);
            }

            for (int i = 0; ; i++)
            {
                string key = NewKeyPrefix + i.ToStringInvariant();
                if (this[key] == null)
                {
                    return key;
                }
            }
        }
        #endregion Methods
    } // LORVIVIO.Metadata.Model.Tunables.MapTunable {Class}
} // LORVIVIO.Metadata.Model.Tunables {Namespace}
