/*
 * Defines an unsigned 32-bit integer field of a structure schema and creates editable value
 * holders, called tunables, for it. BaseIntegerMember<uint> handles reading the definition from
 * XML. This class adds the type names, a colour flag driven by the inherited integer Type, and the
 * default limits: 0 to 4294967295 in steps of 1, starting at 0. CreateTunable builds an
 * Unsigned32Tunable that is blank, set from exactly one parsed text component, or read from XML
 * with errors logged. A wrong component count or text that will not parse ends in an
 * InvalidOperationException with a formatted message, and equality is by reference only.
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
    /// Represents an unsigned 32-bit integer value which has not been completely initialized.
    /// </summary>
    public class Unsigned32Member :
        BaseIntegerMember<uint>,
        IEquatable<Unsigned32Member>
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="Unsigned32Member" /> class.
        /// </summary>
        /// <param name="structure">
        /// The structure that this anonymous member is immediately contained in (either a
        /// structure or a referenced enumeration).
        /// </param>
        public Unsigned32Member(IStructure structure)
            : base(structure)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Unsigned32Member" /> class through
        /// cloning.
        /// </summary>
        /// <param name="other">
        /// The unsigned 32-bit integer member to clone.
        /// </param>
        /// <param name="structure">
        /// The structure that this enumeration is immediately contained in (either a structure or
        /// a referenced enumeration).
        /// </param>
        public Unsigned32Member(Unsigned32Member other, IStructure structure)
            : base(other, structure)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Unsigned32Member" /> class through reading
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
        public Unsigned32Member(XmlReader reader, IStructure structure)
            : base(reader, structure)
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets a value indicating whether the member represents a colour value. The string type
        /// can still be declared with the colour member to override its type completely.
        /// </summary>
        public override bool RepresentsColourValue
        {
            // This is true only when the inherited Type property equals IntegerType.Colour; any
            // other integer type reports false.
            get { return this.Type == IntegerType.Colour; }
        }

        /// <summary>
        /// Gets a value indicating whether the member has to be enclosed within a db content tag
        /// or not.
        /// </summary>
        public override string ScalarContent
        {
            // Every instance returns the same scalar content name; for the 32-bit width that name
            // is "int".
            get { return "int"; }
        }

        /// <summary>
        /// Gets the unique type name of the member this class represents.
        /// </summary>
        public override string TypeName
        {
            // Short type name for this width, alongside "u8", "u16" and "u64" for the other
            // unsigned members.
            get { return "u32"; }
        }

        /// <summary>
        /// Gets the value that this member will default to if no default value is specified
        /// either by the member or some other definition.
        /// </summary>
        protected override uint DefaultInitialValue
        {
            // This value is used only when neither the member nor another definition gives a
            // starting value.
            get { return 0; }
        }

        /// <summary>
        /// Gets the value that is used as the absolute maximum value when not overridden by the
        /// member.
        /// </summary>
        protected override uint DefaultMaximumValue
        {
            get { return uint.MaxValue; }
        }

        /// <summary>
        /// Gets the value that is used as the absolute minimum value by this member when not
        /// overridden.
        /// </summary>
        protected override uint DefaultMinimumValue
        {
            get { return uint.MinValue; }
        }

        /// <summary>
        /// Gets the value that is used as the absolute step value when not overridden.
        /// </summary>
        protected override uint DefaultStepValue
        {
            // With a step of 1, every whole value between the limits can be reached.
            get { return 1; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Clones this Unsigned32 object.
        /// </summary>
        /// <returns>
        /// A deep clone of this Unsigned32.
        /// </returns>
        public Unsigned32Member Clone()
        {
            // The clone keeps this member's Structure. The base copy constructor does all the
            // copying, as this class holds no fields.
            return new Unsigned32Member(this, Structure);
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
            // The tunable is created from the definition and parent only, with no value assigned
            // here.
            return new Unsigned32Tunable(this, parent);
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
            // Only a single component is valid. For zero components or two, the message gets the
            // label "unsigned32" and the count, for example "0".
            if (components.Count != 1)
            {
                string message = StringTable.IntegerComponentCountError;
                message = message.FormatInvariant("unsigned32", components.Count.ToString());
                throw new InvalidOperationException(message);
            }

            // The tunable exists before the text is parsed, so a parse failure throws and it is
            // never returned.
            Unsigned32Tunable tunable = new Unsigned32Tunable(this, parent);
            // The uint-typed zero fixes the type the call works in. The result's Success flag is
            // checked before its Value is used.
            var result = Dictionary.TryTo(components[0], (uint)0);
            if (!result.Success)
            {
                // The message is filled with "unsigned32" and the exact text that failed, such as
                // "-5" or "x".
                string message = StringTable.IntegerParseError;
                message = message.FormatInvariant("unsigned32", components[0]);
                throw new InvalidOperationException(message);
            }

            // For ["100"], 100 is stored as the value of the new tunable, which is then returned.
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
            // The value is read inside the tunable's constructor from this reader, and any reading
            // problems go to log.
            return new Unsigned32Tunable(reader, this, parent, log);
        }

        /// <summary>
        /// Performs a clone that implements the generic <see cref="ICloneable"/> interface.
        /// </summary>
        /// <returns>
        /// A deep clone of this object.
        /// </returns>
        public override Object DeepClone()
        {
            // This gives the typed Clone back as an object for callers using the general cloning
            // contract.
            return this.Clone();
        }

        /// <summary>
        /// Determines whether the specified
        /// <see cref="LORVIVIO.Metadata.Model.Definitions.Members.Unsigned32Member"/> is equal to
        /// this instance.
        /// </summary>
        /// <param name="other">
        /// The <see cref="LORVIVIO.Metadata.Model.Definitions.Members.Unsigned32Member"/> to compare
        /// with this instance.
        /// </param>
        /// <returns>
        /// true when the two instances are determined to be equal; otherwise false.
        /// </returns>
        public bool Equals(Unsigned32Member other)
        {
            // Any object other than this same instance is unequal, including a clone with
            // identical limits.
            if (other == null)
            {
                return false;
            }

            return Object.ReferenceEquals(other, this);
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object"/> is equal to the current
        /// <see cref="LORVIVIO.Metadata.Model.Definitions.Members.Unsigned32Member"/>.
        /// </summary>
        /// <param name="other">
        /// The <see cref="System.Object"/> to compare with the current
        /// <see cref="LORVIVIO.Metadata.Model.Definitions.Members.Unsigned32Member"/>.
        /// </param>
        /// <returns>
        /// true when the two instances are determined to be equal; otherwise false.
        /// </returns>
        public override bool Equals(IMember other)
        {
            // The as cast maps members of other types to null, and the typed overload then returns
            // false.
            return this.Equals(other as Unsigned32Member);
        }
        #endregion
    } // LORVIVIO.Metadata.Model.Definitions.Members.Unsigned32Member {Class}
} // LORVIVIO.Metadata.Model.Definitions.Members {Namespace}
