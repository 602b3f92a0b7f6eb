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
    /// Represents a structure member that holds a signed 8-bit integer (char) value.
    /// </summary>
    public class CharMember : BaseIntegerMember<SByte>, IEquatable<CharMember>
    {
        #region Constructors
        /// <summary>
        /// Initialises a new instance of the <see cref="CharMember"/> class.
        /// </summary>
        /// <param name="structure">
        /// The structure definition instance this member is being defined for.
        /// </param>
        public CharMember(IStructure structure)
            : base(structure)
        {
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="CharMember"/> class as a copy of the
        /// specified member.
        /// </summary>
        /// <param name="other">
        /// The member to copy.
        /// </param>
        /// <param name="structure">
        /// The structure definition instance this member is being defined for.
        /// </param>
        public CharMember(CharMember other, IStructure structure)
            : base(other, structure)
        {
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="CharMember"/> class using the
        /// specified <see cref="XmlReader"/>.
        /// </summary>
        /// <param name="reader">
        /// The <see cref="XmlReader"/> that contains the data for this instance.
        /// </param>
        /// <param name="structure">
        /// The structure definition instance this member is being defined for.
        /// </param>
        public CharMember(XmlReader reader, IStructure structure)
            : base(reader, structure)
        {
        }
        #endregion // Constructors

        #region Properties
        /// <summary>
        /// Gets the name of the scalar tunable content.
        /// </summary>
        public override String ScalarContent
        {
            get { return "char"; }
        }

        /// <summary>
        /// Gets the name of the member type.
        /// </summary>
        public override String TypeName
        {
            get { return "char"; }
        }

        /// <summary>
        /// Gets the initial value for this member when no default value has been provided.
        /// </summary>
        protected override SByte DefaultInitialValue
        {
            get { return 0; }
        }

        /// <summary>
        /// Gets the maximum value for this member when no maximum value has been provided.
        /// </summary>
        protected override SByte DefaultMaximumValue
        {
            get { return SByte.MaxValue; }
        }

        /// <summary>
        /// Gets the minimum value for this member when no minimum value has been provided.
        /// </summary>
        protected override SByte DefaultMinimumValue
        {
            get { return SByte.MinValue; }
        }

        /// <summary>
        /// Gets the step value for this member when no step value has been provided.
        /// </summary>
        protected override SByte DefaultStepValue
        {
            get { return 1; }
        }
        #endregion // Properties

        #region Methods
        /// <summary>
        /// Performs a deep clone (including references) of the object.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public CharMember Clone()
        {
            return new CharMember(this, this.Structure);
        }

        /// <summary>
        /// Returns a new instance of this member.
        /// </summary>
        /// <param name="parent">
        /// The parent tunable value that contains the data for this member.
        /// </param>
        /// <returns>
        /// A new <see cref="ITunable"/> instance based on this member.
        /// </returns>
        public override ITunable CreateTunable(ITunableParent parent)
        {
            return new CharTunable(this, parent);
        }

        /// <summary>
        /// Returns a new instance of this member.
        /// </summary>
        /// <param name="components">
        /// The string components that make up the value of the new instance.
        /// </param>
        /// <param name="parent">
        /// The parent for the new instance.
        /// </param>
        /// <returns>
        /// A new <see cref="ITunable"/> instance based on this member.
        /// </returns>
        public override ITunable CreateTunable(List<String> components, ITunableParent parent)
        {
            if (components.Count != 1)
            {
                String text = StringTable.IntegerComponentCountError;
                text = text.FormatInvariant(this.TypeName, components.Count.ToString());
                throw new InvalidOperationException(text);
            }

            CharTunable tunable = new CharTunable(this, parent);
            LORVIVIO.Base.TryResult<SByte> result = this.Dictionary.TryTo<SByte>(components[0], 0);
            if (result.Success == false)
            {
                String text = StringTable.IntegerParseError;
                text = text.FormatInvariant(this.TypeName, components[0]);
                throw new InvalidOperationException(text);
            }

            tunable.Value = result.Value;
            return tunable;
        }

        /// <summary>
        /// Returns a new instance of this member using the specified
        /// <see cref="XmlReader"/> instance.
        /// </summary>
        /// <param name="reader">
        /// The <see cref="XmlReader"/> that contains the data for the new tunable.
        /// </param>
        /// <param name="parent">
        /// The parent tunable value that contains the data for this member.
        /// </param>
        /// <param name="log">
        /// The <see cref="ILog"/> instance to record any non critical errors to.
        /// </param>
        /// <returns>
        /// A new <see cref="ITunable"/> instance based on this member.
        /// </returns>
        public override ITunable CreateTunable(XmlReader reader, ITunableParent parent, ILog log)
        {
            return new CharTunable(reader, this, parent, log);
        }

        /// <summary>
        /// Performs a deep clone (including references) of the object.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public override Object DeepClone()
        {
            return this.Clone();
        }

        /// <summary>
        /// Determines whether the specified <see cref="CharMember"/> is equal to this
        /// instance.
        /// </summary>
        /// <param name="other">
        /// The <see cref="CharMember"/> instance to compare with this instance.
        /// </param>
        /// <returns>
        /// A value indicating whether the specified <see cref="CharMember"/> instance is
        /// equal to this instance.
        /// </returns>
        public Boolean Equals(CharMember other)
        {
            if (other == null)
            {
                return false;
            }

            return Object.ReferenceEquals(other, this);
        }

        /// <summary>
        /// Determines whether the specified <see cref="IMember"/> instance is equal
        /// to this instance.
        /// </summary>
        /// <param name="other">
        /// The <see cref="IMember"/> instance to compare with this instance.
        /// </param>
        /// <returns>
        /// A value indicating whether the specified <see cref="IMember"/> instance is
        /// equal to this instance.
        /// </returns>
        public override Boolean Equals(IMember other)
        {
            return this.Equals(other as CharMember);
        }
        #endregion // Methods
    } // LORVIVIO.Metadata.Model.Definitions.Members.CharMember {Class}
} // LORVIVIO.Metadata.Model.Definitions.Members {Namespace}
