/*
 * Defines an unsigned 16-bit integer field of a structure schema and creates editable value
 * holders, called tunables, for it. Reading the definition from XML is passed to
 * BaseIntegerMember<ushort>. This class supplies the type names and the default limits: 0 to 65535
 * in steps of 1, starting at 0. The three CreateTunable overloads build a blank Unsigned16Tunable,
 * one set from a single text component, or one read from XML with reading errors sent to a log.
 * The text overload rejects a wrong component count or unparsable text with a formatted message,
 * and equality is by reference only.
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
    /// Represents an unsigned 16-bit integer value which has not been completely initialized.
    /// </summary>
    public class Unsigned16Member :
        BaseIntegerMember<ushort>,
        IEquatable<Unsigned16Member>
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="Unsigned16Member" /> class.
        /// </summary>
        /// <param name="structure">
        /// The structure that this anonymous member is immediately contained in (either a
        /// structure or a referenced enumeration).
        /// </param>
        public Unsigned16Member(IStructure structure)
            : base(structure)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Unsigned16Member" /> class through
        /// cloning.
        /// </summary>
        /// <param name="other">
        /// The unsigned 16-bit integer member to clone.
        /// </param>
        /// <param name="structure">
        /// The structure that this enumeration is immediately contained in (either a structure or
        /// a referenced enumeration).
        /// </param>
        public Unsigned16Member(Unsigned16Member other, IStructure structure)
            : base(other, structure)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Unsigned16Member" /> class through reading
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
        public Unsigned16Member(XmlReader reader, IStructure structure)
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
            // Every instance returns the same scalar content name; for the 16-bit width that name
            // is "short".
            get { return "short"; }
        }

        /// <summary>
        /// Gets the unique type name of the member this class represents.
        /// </summary>
        public override string TypeName
        {
            // Short type name for this width, matching "u8", "u32" and "u64" for the other
            // unsigned members.
            get { return "u16"; }
        }

        /// <summary>
        /// Gets the value that this member will default to if no default value is specified
        /// either by the member or some other definition.
        /// </summary>
        protected override ushort DefaultInitialValue
        {
            // This starting value applies only when neither the member nor another definition
            // supplies one.
            get { return 0; }
        }

        /// <summary>
        /// Gets the value that is used as the absolute maximum value when not overridden by the
        /// member.
        /// </summary>
        protected override ushort DefaultMaximumValue
        {
            get { return ushort.MaxValue; }
        }

        /// <summary>
        /// Gets the value that is used as the absolute minimum value by this member when not
        /// overridden.
        /// </summary>
        protected override ushort DefaultMinimumValue
        {
            get { return ushort.MinValue; }
        }

        /// <summary>
        /// Gets the value that is used as the absolute step value when not overridden.
        /// </summary>
        protected override ushort DefaultStepValue
        {
            // A step of 1 lets every whole number in the range be chosen.
            get { return 1; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Clones this Unsigned16 object.
        /// </summary>
        /// <returns>
        /// A deep clone of this Unsigned16.
        /// </returns>
        public Unsigned16Member Clone()
        {
            // The copy stays in the same structure. All copying is left to the base copy
            // constructor, since this class declares no fields of its own.
            return new Unsigned16Member(this, Structure);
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
            // No value is set here; the tunable is built from this definition and the parent
            // alone.
            return new Unsigned16Tunable(this, parent);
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
            // Exactly one text component is accepted. An empty list or ["1", "2"] fails here, and
            // the message is filled with the label "unsigned16" and the count, such as "2".
            if (components.Count != 1)
            {
                string message = StringTable.IntegerComponentCountError;
                message = message.FormatInvariant("unsigned16", components.Count.ToString());
                throw new InvalidOperationException(message);
            }

            // The tunable is built before parsing, so if parsing fails it is dropped without being
            // returned.
            Unsigned16Tunable tunable = new Unsigned16Tunable(this, parent);
            // The ushort-typed zero makes the call work in ushort. The result carries a Success
            // flag and the parsed Value.
            var result = Dictionary.TryTo(components[0], (ushort)0);
            if (!result.Success)
            {
                // The message names the type label and repeats the offending text as given, such
                // as "abc".
                string message = StringTable.IntegerParseError;
                message = message.FormatInvariant("unsigned16", components[0]);
                throw new InvalidOperationException(message);
            }

            // For ["42"], the parsed 42 is assigned here and the tunable is returned.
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
            // The reader is passed on unread. The tunable's constructor reads the value itself and
            // reports reading errors to log.
            return new Unsigned16Tunable(reader, this, parent, log);
        }

        /// <summary>
        /// Performs a clone that implements the generic <see cref="ICloneable"/> interface.
        /// </summary>
        /// <returns>
        /// A deep clone of this object.
        /// </returns>
        public override Object DeepClone()
        {
            // This returns the typed Clone as an object, so callers working through the base type
            // get the same kind of copy.
            return this.Clone();
        }

        /// <summary>
        /// Determines whether the specified
        /// <see cref="LORVIVIO.Metadata.Model.Definitions.Members.Unsigned16Member"/> is equal to
        /// this instance.
        /// </summary>
        /// <param name="other">
        /// The <see cref="LORVIVIO.Metadata.Model.Definitions.Members.Unsigned16Member"/> to compare
        /// with this instance.
        /// </param>
        /// <returns>
        /// true when the two instances are determined to be equal; otherwise false.
        /// </returns>
        public bool Equals(Unsigned16Member other)
        {
            // Null and any other instance compare unequal, even a clone with identical settings.
            if (other == null)
            {
                return false;
            }

            return Object.ReferenceEquals(other, this);
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object"/> is equal to the current
        /// <see cref="LORVIVIO.Metadata.Model.Definitions.Members.Unsigned16Member"/>.
        /// </summary>
        /// <param name="other">
        /// The <see cref="System.Object"/> to compare with the current
        /// <see cref="LORVIVIO.Metadata.Model.Definitions.Members.Unsigned16Member"/>.
        /// </param>
        /// <returns>
        /// true when the two instances are determined to be equal; otherwise false.
        /// </returns>
        public override bool Equals(IMember other)
        {
            // A member of another type becomes null under as, so it never equals this one.
            return this.Equals(other as Unsigned16Member);
        }
        #endregion
    } // LORVIVIO.Metadata.Model.Definitions.Members.Unsigned16Member {Class}
} // LORVIVIO.Metadata.Model.Definitions.Members {Namespace}
