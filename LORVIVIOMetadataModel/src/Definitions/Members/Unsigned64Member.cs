/*
 * Defines an unsigned 64-bit integer field of a structure schema and creates editable value
 * holders, called tunables, for it. Parsing the definition from XML belongs to
 * BaseIntegerMember<ulong>. This class provides the type names and the default limits: 0 to
 * 18446744073709551615 in steps of 1, starting at 0. The CreateTunable overloads return an
 * Unsigned64Tunable that is either blank, set from one parsed text component, or read from XML
 * with errors sent to a log. A wrong number of components, or text that does not parse, raises an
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
    /// Represents an unsigned 64-bit integer value which has not been completely initialized.
    /// </summary>
    public class Unsigned64Member :
        BaseIntegerMember<ulong>,
        IEquatable<Unsigned64Member>
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="Unsigned64Member" /> class.
        /// </summary>
        /// <param name="structure">
        /// The structure that this anonymous member is immediately contained in (either a
        /// structure or a referenced enumeration).
        /// </param>
        public Unsigned64Member(IStructure structure)
            : base(structure)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Unsigned64Member" /> class through
        /// cloning.
        /// </summary>
        /// <param name="other">
        /// The unsigned 64-bit integer member to clone.
        /// </param>
        /// <param name="structure">
        /// The structure that this enumeration is immediately contained in (either a structure or
        /// a referenced enumeration).
        /// </param>
        public Unsigned64Member(Unsigned64Member other, IStructure structure)
            : base(other, structure)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Unsigned64Member" /> class through reading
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
        public Unsigned64Member(XmlReader reader, IStructure structure)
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
            // Every instance returns the same scalar content name; for the 64-bit width that name
            // is "long".
            get { return "long"; }
        }

        /// <summary>
        /// Gets the unique type name of the member this class represents.
        /// </summary>
        public override string TypeName
        {
            // Short type name for this width, in line with "u8", "u16" and "u32" for the other
            // unsigned members.
            get { return "u64"; }
        }

        /// <summary>
        /// Gets the value that this member will default to if no default value is specified
        /// either by the member or some other definition.
        /// </summary>
        protected override ulong DefaultInitialValue
        {
            // This is used only when no starting value comes from the member or another
            // definition.
            get { return 0; }
        }

        /// <summary>
        /// Gets the value that is used as the absolute maximum value when not overridden by the
        /// member.
        /// </summary>
        protected override ulong DefaultMaximumValue
        {
            get { return ulong.MaxValue; }
        }

        /// <summary>
        /// Gets the value that is used as the absolute minimum value by this member when not
        /// overridden.
        /// </summary>
        protected override ulong DefaultMinimumValue
        {
            get { return ulong.MinValue; }
        }

        /// <summary>
        /// Gets the value that is used as the absolute step value when not overridden.
        /// </summary>
        protected override ulong DefaultStepValue
        {
            // A step of 1 allows every whole value between the limits.
            get { return 1; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Clones this Unsigned64 object.
        /// </summary>
        /// <returns>
        /// A deep clone of this Unsigned64.
        /// </returns>
        public Unsigned64Member Clone()
        {
            // The copy belongs to the same Structure. The base copy constructor performs the copy,
            // since nothing extra is stored here.
            return new Unsigned64Member(this, Structure);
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
            // A plain tunable is built from this definition and the parent, with no value set
            // here.
            return new Unsigned64Tunable(this, parent);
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
            // Exactly one component must be supplied. ["7", "8"] fails with the label "unsigned64"
            // and the count "2" put into the message.
            if (components.Count != 1)
            {
                string message = StringTable.IntegerComponentCountError;
                message = message.FormatInvariant("unsigned64", components.Count.ToString());
                throw new InvalidOperationException(message);
            }

            // The tunable is constructed before the text is checked, so a failed parse discards
            // it.
            Unsigned64Tunable tunable = new Unsigned64Tunable(this, parent);
            // The ulong-typed zero makes the call work in ulong. Success tells whether Value can
            // be used.
            var result = Dictionary.TryTo(components[0], (ulong)0);
            if (!result.Success)
            {
                // The message carries "unsigned64" and the unparsed text exactly as given.
                string message = StringTable.IntegerParseError;
                message = message.FormatInvariant("unsigned64", components[0]);
                throw new InvalidOperationException(message);
            }

            // For ["12345"], 12345 becomes the tunable's value before it is returned.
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
            // The tunable's constructor does the reading from this reader and writes reading
            // errors to log.
            return new Unsigned64Tunable(reader, this, parent, log);
        }

        /// <summary>
        /// Performs a clone that implements the generic <see cref="ICloneable"/> interface.
        /// </summary>
        /// <returns>
        /// A deep clone of this object.
        /// </returns>
        public override Object DeepClone()
        {
            // This hands back the typed Clone as an object, so the general cloning contract
            // returns the same copy.
            return this.Clone();
        }

        /// <summary>
        /// Determines whether the specified
        /// <see cref="LORVIVIO.Metadata.Model.Definitions.Members.Unsigned64Member"/> is equal to
        /// this instance.
        /// </summary>
        /// <param name="other">
        /// The <see cref="LORVIVIO.Metadata.Model.Definitions.Members.Unsigned64Member"/> to compare
        /// with this instance.
        /// </param>
        /// <returns>
        /// true when the two instances are determined to be equal; otherwise false.
        /// </returns>
        public bool Equals(Unsigned64Member other)
        {
            // Only this exact instance is equal; null or a copy with the same settings is not.
            if (other == null)
            {
                return false;
            }

            return Object.ReferenceEquals(other, this);
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object"/> is equal to the current
        /// <see cref="LORVIVIO.Metadata.Model.Definitions.Members.Unsigned64Member"/>.
        /// </summary>
        /// <param name="other">
        /// The <see cref="System.Object"/> to compare with the current
        /// <see cref="LORVIVIO.Metadata.Model.Definitions.Members.Unsigned64Member"/>.
        /// </param>
        /// <returns>
        /// true when the two instances are determined to be equal; otherwise false.
        /// </returns>
        public override bool Equals(IMember other)
        {
            // Through as, members of other types become null and so compare unequal.
            return this.Equals(other as Unsigned64Member);
        }
        #endregion
    } // LORVIVIO.Metadata.Model.Definitions.Members.Unsigned64Member {Class}
} // LORVIVIO.Metadata.Model.Definitions.Members {Namespace}
