using System;
using System.ComponentModel;
using System.Xml;
using LORVIVIO.Base.Logging;
using LORVIVIO.Editor;
using LORVIVIO.Editor.Model;
using LORVIVIO.Metadata.Model.Definitions.Members;

namespace LORVIVIO.Metadata.Model.Tunables
{
    /// <summary>
    /// The tunable of a pointer member. A pointer that owns its object holds the pointed-to
    /// structure's members as its children, read and written as a struct's; a link pointer
    /// holds the name of its target, written as <c>&lt;Target ref="name"/&gt;</c>, and has no
    /// children.
    /// </summary>
    public class PointerTunable : TunableBase, ITunableParent
    {
        #region Fields
        /// <summary>
        /// The name of the attribute that holds a link pointer's target.
        /// </summary>
        private const string ReferenceAttributeName = "ref";

        /// <summary>
        /// The private field used for the <see cref="Reference"/> property.
        /// </summary>
        private string _reference;

        /// <summary>
        /// The child tunables of an owning pointer; empty for a link pointer.
        /// </summary>
        private ModelCollection<ITunable> _tunables;

        /// <summary>
        /// The private field used for the <see cref="Tunables"/> property.
        /// </summary>
        private ReadOnlyModelCollection<ITunable> _readOnlyTunables;
        #endregion Fields

        #region Constructors
        /// <summary>
        /// Initialises a new instance of the <see cref="PointerTunable"/> class holding its
        /// default value: default children, or no target.
        /// </summary>
        /// <param name="member">
        /// The pointer member this tunable is an instance of.
        /// </param>
        /// <param name="parent">
        /// The parent that holds this tunable.
        /// </param>
        public PointerTunable(PointerMember member, ITunableParent parent)
            : base(member, parent)
        {
            _tunables = new ModelCollection<ITunable>(this);
            if (member.OwnsObject)
            {
                _tunables.AddRange(TunableChildren.CreateDefault(member.ReferencedStructure, this));
            }
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="PointerTunable"/> class as a deep copy of
        /// another one.
        /// </summary>
        /// <param name="other">
        /// The tunable to copy.
        /// </param>
        /// <param name="parent">
        /// The parent that holds the new tunable.
        /// </param>
        public PointerTunable(PointerTunable other, ITunableParent parent)
            : base(other, parent)
        {
            _reference = other._reference;
            _tunables = new ModelCollection<ITunable>(this);
            _tunables.AddRange(TunableChildren.CopyAll(other._tunables, this));
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="PointerTunable"/> class read from the
        /// element the reader stands on; the reader is left past the element's end.
        /// </summary>
        /// <param name="reader">
        /// The reader standing on the pointer's element.
        /// </param>
        /// <param name="member">
        /// The pointer member this tunable is an instance of.
        /// </param>
        /// <param name="parent">
        /// The parent that holds this tunable.
        /// </param>
        /// <param name="log">
        /// The log that problems in the data are written to.
        /// </param>
        public PointerTunable(XmlReader reader, PointerMember member, ITunableParent parent, ILog log)
            : base(reader, member, parent)
        {
            _tunables = new ModelCollection<ITunable>(this);
            if (member.OwnsObject)
            {
                _tunables.AddRange(TunableChildren.Read(reader, member.ReferencedStructure, this, log));
            }
            else
            {
                _reference = reader.GetAttribute(ReferenceAttributeName);
                reader.Skip();
            }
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
        /// Gets the pointer member this tunable is an instance of.
        /// </summary>
        public PointerMember PointerMember
        {
            get { return Member as PointerMember; }
        }

        /// <summary>
        /// Gets or sets the name of a link pointer's target; null when there is none.
        /// </summary>
        public string Reference
        {
            get { return _reference; }
            set { SetProperty(ref _reference, value); }
        }

        /// <summary>
        /// Gets the child tunables of an owning pointer, one for each member of the pointed-to
        /// structure; empty for a link pointer.
        /// </summary>
        public ReadOnlyModelCollection<ITunable> Tunables
        {
            get
            {
                if (_readOnlyTunables == null)
                {
                    _readOnlyTunables = _tunables.ToReadOnly();
                }

                return _readOnlyTunables;
            }
        }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Creates a deep copy of this tunable, held by the same parent.
        /// </summary>
        public new PointerTunable Clone()
        {
            return new PointerTunable(this, Parent as ITunableParent);
        }

        /// <summary>
        /// Creates a deep copy of this tunable.
        /// </summary>
        public override object DeepClone()
        {
            return Clone();
        }

        /// <summary>
        /// Determines whether the specified tunable is a pointer tunable with the same target
        /// and children's values as this one.
        /// </summary>
        public override bool EqualByValue(ITunable other)
        {
            return EqualByValue(other as PointerTunable);
        }

        /// <summary>
        /// Determines whether the specified pointer tunable has the same target and children's
        /// values as this one.
        /// </summary>
        public bool EqualByValue(PointerTunable other)
        {
            if (other == null || !String.Equals(_reference, other._reference))
            {
                return false;
            }

            return TunableChildren.EqualByValue(_tunables, other._tunables);
        }

        /// <summary>
        /// Determines whether the specified tunable is this instance.
        /// </summary>
        public override bool Equals(ITunable other)
        {
            return Object.ReferenceEquals(other, this);
        }

        /// <summary>
        /// Resets each child to its inherited or default value, and the target to the
        /// inheritance parent's or none.
        /// </summary>
        public override void ResetValueToDefaultCore()
        {
            TunableChildren.ResetAll(_tunables);
            PointerTunable parent = InheritanceParent as PointerTunable;
            Reference = parent == null ? null : parent.Reference;
        }

        /// <summary>
        /// Writes the children of an owning pointer as a struct's, or the target of a link
        /// pointer as its <c>ref</c> attribute.
        /// </summary>
        public override void Serialise(XmlWriter writer, bool serialiseDefaultTunables)
        {
            if (writer == null)
            {
                throw new SmartArgumentNullException(() => writer);
            }

            if (_reference != null)
            {
                writer.WriteAttributeString(ReferenceAttributeName, _reference);
            }

            TunableChildren.Serialise(_tunables, writer, serialiseDefaultTunables);
        }

        /// <summary>
        /// Marks this tunable as holding a value of its own when any child holds one.
        /// </summary>
        public void UpdateHasDefaultValue()
        {
            if (TunableChildren.AnyOwnValue(_tunables))
            {
                HasDefaultValue = false;
            }
        }

        /// <summary>
        /// Validates this tunable; the children's results are added as child results when
        /// <paramref name="recursive"/> is set.
        /// </summary>
        public override ValidationResult Validate(bool recursive)
        {
            return TunableChildren.Validate(_tunables, recursive);
        }

        /// <summary>
        /// Links each child to the new inheritance parent's child of the same member, and
        /// follows the new inheritance parent's target; unlinks the children when there is none.
        /// </summary>
        protected override void InheritanceParentChanged(ITunable oldValue, ITunable newValue)
        {
            if (oldValue != null)
            {
                PropertyChangedEventManager.RemoveHandler(oldValue, OnInheritedReferenceChanged, "Reference");
            }

            PointerTunable parent = newValue as PointerTunable;
            if (parent == null)
            {
                TunableChildren.ClearInheritanceParents(_tunables);
                return;
            }

            TunableChildren.SetInheritanceParents(_tunables, parent._tunables);
            PropertyChangedEventManager.AddHandler(parent, OnInheritedReferenceChanged, "Reference");
            OnInheritedReferenceChanged(parent, null);
        }

        /// <summary>
        /// Takes the inheritance parent's target while this tunable holds its default value.
        /// </summary>
        private void OnInheritedReferenceChanged(object sender, PropertyChangedEventArgs e)
        {
            PointerTunable parent = InheritanceParent as PointerTunable;
            if (!HasDefaultValue || parent == null || String.Equals(_reference, parent._reference))
            {
                return;
            }

            _reference = parent._reference;
            NotifyPropertyChanged("Reference");
        }
        #endregion Methods
    } // LORVIVIO.Metadata.Model.Tunables.PointerTunable {Class}
} // LORVIVIO.Metadata.Model.Tunables {Namespace}
