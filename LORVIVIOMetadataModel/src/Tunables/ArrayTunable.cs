using System.Xml;
using LORVIVIO.Base.Logging;
using LORVIVIO.Metadata.Model.Definitions.Members;
using LORVIVIO.Metadata.Model.Resources;

namespace LORVIVIO.Metadata.Model.Tunables
{
    /// <summary>
    /// The tunable of an array member: an ordered list of items made from the array's element
    /// type, each written as an <c>&lt;Item&gt;</c> element in its element type's own form.
    /// </summary>
    public class ArrayTunable : DynamicTunableBase
    {
        #region Constructors
        /// <summary>
        /// Initialises a new instance of the <see cref="ArrayTunable"/> class with no items.
        /// </summary>
        /// <param name="member">
        /// The array member this tunable is an instance of.
        /// </param>
        /// <param name="parent">
        /// The parent that holds this tunable.
        /// </param>
        public ArrayTunable(ArrayMember member, ITunableParent parent)
            : base(member, member.ElementType, parent)
        {
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="ArrayTunable"/> class with deep copies
        /// of another one's items.
        /// </summary>
        /// <param name="other">
        /// The tunable to copy.
        /// </param>
        /// <param name="parent">
        /// The parent that holds the new tunable.
        /// </param>
        public ArrayTunable(ArrayTunable other, ITunableParent parent)
            : base(other, parent)
        {
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="ArrayTunable"/> class with the items
        /// read from the element the reader stands on; the reader is left past the element's
        /// end.
        /// </summary>
        /// <param name="reader">
        /// The reader standing on the array's element.
        /// </param>
        /// <param name="member">
        /// The array member this tunable is an instance of.
        /// </param>
        /// <param name="parent">
        /// The parent that holds this tunable.
        /// </param>
        /// <param name="log">
        /// The log that problems in the data are written to.
        /// </param>
        public ArrayTunable(XmlReader reader, ArrayMember member, ITunableParent parent, ILog log)
            : base(reader, member, member.ElementType, parent, log)
        {
        }
        #endregion Constructors

        #region Properties
        /// <summary>
        /// Gets the array member this tunable is an instance of.
        /// </summary>
        public ArrayMember ArrayMember
        {
            get { return Member as ArrayMember; }
        }

        /// <summary>
        /// Gets the message of the exception thrown when an item can't be created.
        /// </summary>
        internal override string ItemCreationError
        {
            get { return StringTable.ArrayChildCreationError; }
        }

        /// <summary>
        /// Gets the message logged when the element holds an element that is not an item.
        /// </summary>
        internal override string UnknownElementError
        {
            get { return StringTable.ArrayItemError; }
        }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Creates a deep copy of this tunable, held by the same parent.
        /// </summary>
        public new ArrayTunable Clone()
        {
            return new ArrayTunable(this, Parent as ITunableParent);
        }

        /// <summary>
        /// Creates a deep copy of this tunable.
        /// </summary>
        public override object DeepClone()
        {
            return Clone();
        }
        #endregion Methods
    } // LORVIVIO.Metadata.Model.Tunables.ArrayTunable {Class}
} // LORVIVIO.Metadata.Model.Tunables {Namespace}
