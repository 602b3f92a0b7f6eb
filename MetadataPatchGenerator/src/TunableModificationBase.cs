/*
 * Patch operations, each of which becomes one Item element in the patch file. Each operation gives
 * an HTTP-style verb, a target URI built from a tunable's position in the tree, a log description
 * and a serialised body. PUT replaces values under a parent. POST with an insert or delete query
 * adds array items, adds map entries or removes map entries. The base class holds the target
 * tunable and derives the default URI from it, which subclasses extend with query parts or
 * shorten.
 */
using System;
using System.Xml;

using LORVIVIO.Metadata.Model.Tunables;

namespace MetadataPatchGenerator
{
    public interface ITunableModification
    {
        string HttpVerb { get; }
        string TunableUri { get; }
        string Description { get; }

        void Serialise(XmlWriter writer);
    }

    public abstract class TunableModificationBase
        : ITunableModification
    {
        #region Fields
        /// <summary>
        /// This is the tunable the URI is built from. For map and array changes it is the base-side
        /// container; for grouped value changes it is the shared parent and may be null.
        /// </summary>
        protected readonly ITunable Tunable;
        #endregion // Fields

        #region Properties
        public abstract string HttpVerb { get; }
        public abstract string Description { get; }
        #endregion // Properties

        #region Constructor(s)
        protected TunableModificationBase(ITunable tunable)
        {
            this.Tunable = tunable;
        }
        #endregion // Constructor(s)

        #region Public Overrides
        public virtual string TunableUri
        {
            // The default URI keeps the tunable's own name as the last segment, so it points at
            // the tunable itself rather than its parent.
            get { return TunableUtils.GetTunableUri(this.Tunable, true); }
        }
        #endregion // Public Overrides

        #region Public Methods
        public abstract void Serialise(XmlWriter writer);
        #endregion // Public Methods
    } // TunableModificationBase

    public class ArrayItemAddedModification
        : TunableModificationBase
    {
        #region Fields
        private readonly ITunable _addedTunable;
        #endregion // Fields

        #region Constructor(s)
        public ArrayItemAddedModification(ITunable tunable, ITunable addedTunable)
            : base(tunable)
        {
            this._addedTunable = addedTunable;
        }
        #endregion // Constructor(s)

        #region Properties
        public override string HttpVerb
        {
            get { return "POST"; }
        }

        /// <summary>
        /// The insert query leaves the position to the receiver; the item itself is the body.
        /// </summary>
        public override string TunableUri
        {
            get { return String.Format("{0}?insert", base.TunableUri); }
        }

        public override string Description
        {
            get
            {
                // The index is looked up in the added item's own parent, the modified array,
                // because the base array has no such entry. This requires that parent to be an
                // ArrayTunable, or the cast throws.
                return String.Format("Added new item to {0} at index {1}.",
                    base.TunableUri, ((ArrayTunable)this._addedTunable.Parent).Tunables.IndexOf(_addedTunable));
            }
        }
        #endregion // Properties

        #region Overrides
        public override void Serialise(XmlWriter writer)
        {
            writer.WriteStartElement("Item");
            // The body is a single Item element wrapping the new element, serialised with false as
            // its second argument.
            this._addedTunable.Serialise(writer, false);
            writer.WriteEndElement();
        }
        #endregion // Overrides
    } // ArrayItemAddedModification

    public class ItemModification
        : TunableModificationBase
    {
        #region Fields
        private readonly ITunable[] _modifiedTunables;
        #endregion // Fields

        #region Constructor(s)
        public ItemModification(ITunable tunable, ITunable[] modifiedTunables)
            : base(tunable)
        {
            this._modifiedTunables = modifiedTunables;
        }
        #endregion // Constructor(s)

        #region Properties
        public override string HttpVerb
        {
            get { return "PUT"; }
        }

        public override string TunableUri
        {
            // The URI stops above the parent, and Serialise writes the parent as a wrapping
            // element instead. For example, a parent Settings directly under the root gives uri
            // "/" with a body of Settings holding each changed child. A null parent also gives
            // "/".
            get { return this.Tunable == null ? "/" : TunableUtils.GetTunableUri(this.Tunable, false); }
        }

        public override string Description
        {
            // The count is the number of grouped children: two changed siblings read "has 2
            // modified values".
            get { return String.Format("{0} has {1} modified values.", this.TunableUri, this._modifiedTunables.Length); }
        }
        #endregion // Properties

        #region Overrides
        public override void Serialise(XmlWriter writer)
        {
            // A change directly under the root (no parent tunable) is written as it stands.
            if (this.Tunable != null)
            {
                writer.WriteStartElement(this.Tunable.Member.MetadataName);
            }
            foreach (ITunable tunable in this._modifiedTunables)
            {
                writer.WriteStartElement(tunable.Member.MetadataName);
                tunable.Serialise(writer, true);
                writer.WriteEndElement();
            }
            if (this.Tunable != null)
            {
                writer.WriteEndElement();
            }
        }
        #endregion // Overrides
    } // ItemModification

    public class MapItemAddedModification
        : TunableModificationBase
    {
        #region Fields
        private readonly ITunable _newMapItem;
        private readonly string _key;
        #endregion // Fields

        #region Constructor(s)
        public MapItemAddedModification(ITunable tunable, ITunable newMapItem, String key)
            : base(tunable)
        {
            this._newMapItem = newMapItem;
            this._key = key;
        }
        #endregion // Constructor(s)

        #region Properties
        public override string HttpVerb
        {
            get { return "POST"; }
        }

        public override string TunableUri
        {
            // The key goes in the query string, for example .../Lookup?insert=fast, while the new
            // entry is in the body.
            get { return String.Format("{0}?insert={1}", base.TunableUri, this._key); }
        }

        public override string Description
        {
            get
            {
                return String.Format("Added new item to the {0} map with key {1}.",
                    base.TunableUri, this._key);
            }
        }
        #endregion // Properties

        #region Overrides
        public override void Serialise(XmlWriter writer)
        {
            writer.WriteStartElement("Item");
            this._newMapItem.Serialise(writer, false);
            writer.WriteEndElement();
        }
        #endregion // Overrides
    } // MapItemAddedModification

    public class MapItemRemovedModification
        : TunableModificationBase
    {
        #region Fields
        private readonly string _key;
        #endregion // Fields

        #region Constructor(s)
        public MapItemRemovedModification(ITunable tunable, String key)
            : base(tunable)
        {
            this._key = key;
        }
        #endregion // Constructor(s)

        #region Properties
        public override string HttpVerb
        {
            get { return "POST"; }
        }

        public override string TunableUri
        {
            // The key in the query string, for example ?delete=fast, is all the receiver needs, so
            // the Item element stays empty apart from its attributes.
            get { return String.Format("{0}?delete={1}", base.TunableUri, this._key); }
        }

        public override string Description
        {
            get
            {
                return String.Format("Removed item from the {0} map with key {1}.",
                    base.TunableUri, this._key);
            }
        }
        #endregion // Properties

        #region Overrides
        public override void Serialise(XmlWriter writer)
        {
            // Do nothing as we don't require any data.
        }
        #endregion // Overrides
    } // MapItemRemovedModification

    public class SimpleTunableModification
        : TunableModificationBase
    {
        #region Fields
        private readonly string _propertyName;
        private readonly string _modifiedValue;
        #endregion // Fields

        #region Constructor(s)
        public SimpleTunableModification(ITunable tunable,
            string propertyName, string modifiedValue)
            : base(tunable)
        {
            _propertyName = propertyName;
            _modifiedValue = modifiedValue;
        }
        #endregion // Constructor(s)

        #region Properties
        public override string HttpVerb
        {
            get { return "PUT"; }
        }

        public override string Description
        {
            get { return ""; }
        }
        #endregion // Properties

        #region Overrides
        public override void Serialise(XmlWriter writer)
        {
            // Only the raw value is written as text, with no wrapping element, so the enclosing
            // Item holds the value directly.
            writer.WriteString(_modifiedValue);
        }
        #endregion // Overrides
    } // SimpleTunableModification
}
