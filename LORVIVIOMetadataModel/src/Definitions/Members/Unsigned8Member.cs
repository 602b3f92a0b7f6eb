/*
 * Defines an unsigned 8-bit integer field of a structure schema and creates editable value
 * holders, called tunables, for it. BaseIntegerMember<byte> reads the definition from XML. This
 * class fills in the type names and the default limits: 0 to 255 in steps of 1, starting at 0. Its
 * CreateTunable overloads give an Unsigned8Tunable that is blank, set from a single parsed text
 * component, or read from XML with problems logged. Supplying other than one component, or text
 * that cannot be parsed, throws an InvalidOperationException whose message names "unsigned8", and
 * equality is by reference only.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using LORVIVIO.Base.Extensions;
using LORVIVIO.Base.Logging;
using LORVIVIO.Metadata.Model.Resources;
using LORVIVIO.Metadata.Model.Tunables;

namespace LORVIVIO.Metadata.Model.Definitions.Members
{
    /// <summary>
    /// Represents an unsigned 8-bit integer value which has not been completely initialized.
    /// </summary>
    public class Unsigned8Member :
        BaseIntegerMember<byte>,
        IEquatable<Unsigned8Member>
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="Unsigned8Member" /> class.
        /// </summary>
        /// <param name="structure">
        /// The structure that this anonymous member is immediately contained in (either a
        /// structure or a referenced enumeration).
        /// </param>
        public Unsigned8Member(IStructure structure)
            : base(structure)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Unsigned8Member" /> class through
        /// cloning.
        /// </summary>
        /// <param name="other">
        /// The unsigned 8-bit integer member to clone.
        /// </param>
        /// <param name="structure">
        /// The structure that this enumeration is immediately contained in (either a structure or
        /// a referenced enumeration).
        /// </param>
        public Unsigned8Member(Unsigned8Member other, IStructure structure)
            : base(other, structure)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Unsigned8Member" /> class through reading
        /// the specified reader object.
        /// </summary>
        /// <param name="reader">
        /// The xml reader returned from the reload method which is to be used to read the rest of
        /// the member.
        /// </param>
        /// <param name="structure">
        /// The structure that this member is immediately contained in (either a structure or a
        /// referenced enumeration).
        /// </param>
        public Unsigned8Member(XmlReader reader, IStructure structure)
            : base(reader, structure)
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets a value indicating whether the member has to be enclosed within a db content tag
        /// or not.
        /// </summary>
        public override string ScalarContent
        {
            // Every instance returns the same scalar content name; for the 8-bit width that name
            // is "char".
            get { return "char"; }
        }

        /// <summary>
        /// Gets the unique type name of the member this class represents.
        /// </summary>
        public override string TypeName
        {
            // Short type name for this width, next to "u16", "u32" and "u64" for the wider
            // unsigned members.
            get { return "u8"; }
        }

        /// <summary>
        /// Gets the value that this member will default to if no default value is specified
        /// either by the member or some other definition.
        /// </summary>
        protected override byte DefaultInitialValue
        {
            // This applies only when neither the member nor any other definition provides a
            // starting value.
            get { return 0; }
        }

        /// <summary>
        /// Gets the value that is used as the absolute maximum value when not overridden by the
        /// member.
        /// </summary>
        protected override byte DefaultMaximumValue
        {
            get { return byte.MaxValue; }
        }

        /// <summary>
        /// Gets the value that is used as the absolute minimum value by this member when not
        /// overridden.
        /// </summary>
        protected override byte DefaultMinimumValue
        {
            get { return byte.MinValue; }
        }

        /// <summary>
        /// Gets the value that is used as the absolute step value when not overridden.
        /// </summary>
        protected override byte DefaultStepValue
        {
            // A step of 1 makes each whole value from the minimum to the maximum selectable.
            get { return 1; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Clones this Unsigned8 object.
        /// </summary>
        /// <returns>
        /// A deep clone of this Unsigned8.
        /// </returns>
        public Unsigned8Member Clone()
        {
            // The copy is placed in the same Structure. The base copy constructor does the
            // copying, as no fields are declared here.
            return new Unsigned8Member(this, Structure);
        }

        /// <summary>
        /// Creates a tunable from this definition.
        /// </summary>
        /// <param name="parent">
        /// The parent tunable this tunable will be attached to.
        /// </param>
        /// <returns>
        /// The tunable that represents this definition.
        /// </returns>
        public override ITunable CreateTunable(ITunableParent parent)
        {
            // The new tunable gets this definition and the parent; no value is assigned here.
            return new Unsigned8Tunable(this, parent);
        }

        /// <summary>
        /// Creates a tunable from this definition. The array of components can be used to
        /// initialise the new tunable to a state depending upon the type.
        /// </summary>
        /// <param name="components">
        /// A number of components that can be used to initialise the tunable to a specific state
        /// during creation.
        /// </param>
        /// <param name="parent">
        /// The parent tunable this tunable will be attached to.
        /// </param>
        /// <returns>
        /// The tunable that represents this definition.
        /// </returns>
        public override ITunable CreateTunable(List<String> components, ITunableParent parent)
        {
            // A list with no entries, or more than one, is refused. For three entries the message
            // reads with "unsigned8" and "3".
            if (components.Count != 1)
            {
                string message = StringTable.IntegerComponentCountError;
                message = message.FormatInvariant("unsigned8", components.Count.ToString());
                throw new InvalidOperationException(message);
            }

            // Because the tunable is created first, a parse failure below leaves it unused.
            Unsigned8Tunable tunable = new Unsigned8Tunable(this, parent);
            // The byte-typed zero fixes the type the call works in. The Success flag guards use of
            // Value.
            var result = Dictionary.TryTo(components[0], (byte)0);
            if (!result.Success)
            {
                // The message is formatted with "unsigned8" and the text that could not be parsed.
                string message = StringTable.IntegerParseError;
                message = message.FormatInvariant("unsigned8", components[0]);
                throw new InvalidOperationException(message);
            }

            // For ["200"], 200 is set on the tunable before it is returned.
            tunable.Value = result.Value;
            return tunable;
        }

        /// <summary>
        /// Reads a tunable value from the specified xml reader and creates a tunable from it.
        /// </summary>
        /// <param name="reader">
        /// The reader to read the remaining members value from.
        /// </param>
        /// <param name="parent">
        /// The parent tunable this tunable will be attached to.
        /// </param>
        /// <param name="log">
        /// The log object to use for logging reading errors.
        /// </param>
        /// <returns>
        /// The tunable that represents this definition.
        /// </returns>
        public override ITunable CreateTunable(XmlReader reader, ITunableParent parent, ILog log)
        {
            // This reader is given to the tunable, which reads its own value and logs any reading
            // errors.
            return new Unsigned8Tunable(reader, this, parent, log);
        }

        /// <summary>
        /// Performs a clone that implements the generic <see cref="ICloneable"/> interface.
        /// </summary>
        /// <returns>
        /// A deep clone of this object.
        /// </returns>
        public override Object DeepClone()
        {
            // This returns the typed Clone as an object for callers using the general cloning
            // contract.
            return this.Clone();
        }

        /// <summary>
        /// Determines whether the specified
        /// <see cref="LORVIVIO.Metadata.Model.Definitions.Members.Unsigned8Member"/> is equal to
        /// this instance.
        /// </summary>
        /// <param name="other">
        /// The <see cref="LORVIVIO.Metadata.Model.Definitions.Members.Unsigned8Member"/> to compare
        /// with this instance.
        /// </param>
        /// <returns>
        /// true when the two instances are determined to be equal; otherwise false.
        /// </returns>
        public bool Equals(Unsigned8Member other)
        {
            // Null, or any instance other than this one, is unequal, however closely its settings
            // match.
            if (other == null)
            {
                return false;
            }

            return Object.ReferenceEquals(other, this);
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object"/> is equal to the current
        /// <see cref="LORVIVIO.Metadata.Model.Definitions.Members.Unsigned8Member"/>.
        /// </summary>
        /// <param name="other">
        /// The <see cref="System.Object"/> to compare with the current
        /// <see cref="LORVIVIO.Metadata.Model.Definitions.Members.Unsigned8Member"/>.
        /// </param>
        /// <returns>
        /// true when the two instances are determined to be equal; otherwise false.
        /// </returns>
        public override bool Equals(IMember other)
        {
            // Other member types turn into null under as, so the comparison yields false.
            return this.Equals(other as Unsigned8Member);
        }
        #endregion
    } // LORVIVIO.Metadata.Model.Definitions.Members.Unsigned8Member {Class}
} // LORVIVIO.Metadata.Model.Definitions.Members {Namespace}
