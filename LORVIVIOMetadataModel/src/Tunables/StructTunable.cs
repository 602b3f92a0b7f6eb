using System;
using System.Xml;
using LORVIVIO.Base.Logging;
using LORVIVIO.Editor;
using LORVIVIO.Editor.Model;
using LORVIVIO.Metadata.Model.Definitions.Members;

namespace LORVIVIO.Metadata.Model.Tunables
{
    /// <summary>
    /// The tunable of a struct member: one child tunable for each member of the referenced
    /// structure, in the members' order.
    /// </summary>
    public class StructTunable : TunableBase, ITunableParent
    {
        #region Fields
        /// <summary>
        /// The child tunables, one for each member of the referenced structure.
        /// </summary>
        private ModelCollection<ITunable> _tunables;

        /// <summary>
        /// The private field used for the <see cref="Tunables"/> property.
        /// </summary>
        private ReadOnlyModelCollection<ITunable> _readOnlyTunables;
        #endregion Fields

        #region Constructors
        /// <summary>
        /// Initialises a new instance of the <see cref="StructTunable"/> class whose children
        /// all hold their default values.
        /// </summary>
        /// <param name="member">
        /// The struct member this tunable is an instance of.
        /// </param>
        /// <param name="parent">
        /// The parent that holds this tunable.
        /// </param>
        public StructTunable(StructMember member, ITunableParent parent)
            : base(member, parent)
        {
            _tunables = new ModelCollection<ITunable>(this);
            _tunables.AddRange(TunableChildren.CreateDefault(member.ReferencedStructure, this));
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="StructTunable"/> class as a deep copy of
        /// another one.
        /// </summary>
        /// <param name="other">
        /// The tunable to copy.
        /// </param>
        /// <param name="parent">
        /// The parent that holds the new tunable.
        /// </param>
        public StructTunable(StructTunable other, ITunableParent parent)
            : base(other, parent)
        {
            _tunables = new ModelCollection<ITunable>(this);
            _tunables.AddRange(TunableChildren.CopyAll(other._tunables, this));
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="StructTunable"/> class read from the
        /// element the reader stands on; the reader is left past the element's end.
        /// </summary>
        /// <param name="reader">
        /// The reader standing on the struct's element.
        /// </param>
        /// <param name="member">
        /// The struct member this tunable is an instance of.
        /// </param>
        /// <param name="parent">
        /// The parent that holds this tunable.
        /// </param>
        /// <param name="log">
        /// The log that problems in the data are written to.
        /// </param>
        public StructTunable(XmlReader reader, StructMember member, ITunableParent parent, ILog log)
            : base(reader, member, parent)
        {
            _tunables = new ModelCollection<ITunable>(this);
            _tunables.AddRange(TunableChildren.Read(reader, member.ReferencedStructure, this, log));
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
        /// Gets the struct member this tunable is an instance of.
        /// </summary>
        public StructMember StructMember
        {
            get { return Member as StructMember; }
        }

        /// <summary>
        /// Gets the child tunables, one for each member of the referenced structure, in order.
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
        public new StructTunable Clone()
        {
            return new StructTunable(this, Parent as ITunableParent);
        }

        /// <summary>
        /// Creates a deep copy of this tunable.
        /// </summary>
        public override object DeepClone()
        {
            return Clone();
        }

        /// <summary>
        /// Determines whether the specified tunable is a struct tunable whose children have the
        /// same values as this one's.
        /// </summary>
        public override bool EqualByValue(ITunable other)
        {
            return EqualByValue(other as StructTunable);
        }

        /// <summary>
        /// Determines whether the specified struct tunable's children have the same values as
        /// this one's.
        /// </summary>
        public bool EqualByValue(StructTunable other)
        {
            if (other == null)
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
        /// Resets each child to its inherited or default value.
        /// </summary>
        public override void ResetValueToDefaultCore()
        {
            TunableChildren.ResetAll(_tunables);
        }

        /// <summary>
        /// Writes each child inside an element named after its member; children holding their
        /// default values are left out unless <paramref name="serialiseDefaultTunables"/> is set.
        /// </summary>
        public override void Serialise(XmlWriter writer, bool serialiseDefaultTunables)
        {
            if (writer == null)
            {
                throw new SmartArgumentNullException(() => writer);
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
        /// Sets the inheritance parent of each child to the new inheritance parent's child of
        /// the same member, or clears it when there is no new inheritance parent.
        /// </summary>
        protected override void InheritanceParentChanged(ITunable oldValue, ITunable newValue)
        {
            StructTunable parent = newValue as StructTunable;
            if (parent != null)
            {
                TunableChildren.SetInheritanceParents(_tunables, parent._tunables);
            }
            else if (newValue == null)
            {
                TunableChildren.ClearInheritanceParents(_tunables);
            }
        }
        #endregion Methods
    } // LORVIVIO.Metadata.Model.Tunables.StructTunable {Class}
} // LORVIVIO.Metadata.Model.Tunables {Namespace}
