using System;
using System.Collections.Generic;

using System.Xml;

using LORVIVIO.Base.Extensions;
using LORVIVIO.Metadata.Model.Tunables;
using LORVIVIO.Metadata.Model.Resources;

namespace LORVIVIO.Metadata.Model.Definitions.Members
{
    /// <summary>
    /// Represents a structure member that holds an ptrdiff value.
    /// </summary>
    public class PtrDiffMember : BaseIntegerMember<Int64>, IEquatable<PtrDiffMember>
    {
        #region Constructors
        /// <summary>
        /// Initialises a new instance of the <see cref="PtrDiffMember"/> class.
        /// </summary>
        /// <param name="structure">
        /// The structure definition instance this member is being defined for.
        /// </param>
        public PtrDiffMember(IStructure structure)
            : base(structure)
        {
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="PtrDiffMember"/> class using the
        /// specified structure definition as the base.
        /// </summary>
        /// <param name="other">
        /// The structure definition to base this instance on.
        /// </param>
        /// <param name="structure">
        /// The structure definition instance this member is being defined for.
        /// </param>
        public PtrDiffMember(PtrDiffMember other, IStructure structure)
            : base(other, structure)
        {
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="PtrDiffMember"/> class using the
        /// specified <see cref="XmlReader"/>.
        /// </summary>
        /// <param name="reader">
        /// The <see cref="XmlReader"/> that contains the data for this instance.
        /// </param>
        /// <param name="structure">
        /// The structure definition instance this member is being defined for.
        /// </param>
        public PtrDiffMember(XmlReader reader, IStructure structure)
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
            get { return "long"; }
        }

        /// <summary>
        /// Gets the name of the member type.
        /// </summary>
        public override String TypeName
        {
            get { return "ptrdiff_t"; }
        }

        /// <summary>
        /// Gets the initial value for this member when no default value has been provided.
        /// </summary>
        protected override Int64 DefaultInitialValue
        {
            get { return 0; }
        }

        /// <summary>
        /// Gets the minimum value for this member when no minimum value has been provided.
        /// </summary>
        protected override Int64 DefaultMinimumValue
        {
            get { return Int64.MinValue; }
        }

        /// <summary>
        /// Gets the maximum value for this member when no maximum value has been provided.
        /// </summary>
        protected override Int64 DefaultMaximumValue
        {
            get { return Int64.MaxValue; }
        }

        /// <summary>
        /// Gets the step value for this member when no step value has been provided.
        /// </summary>
        protected override Int64 DefaultStepValue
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
        public PtrDiffMember Clone()
        {
            return new PtrDiffMember(this, this.Structure);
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
            return new PtrDiffTunable(this, parent);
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
                text = text.FormatInvariant("ptrdiff", components.Count.ToString());
                throw new InvalidOperationException(text);
            }

            PtrDiffTunable tunable = new PtrDiffTunable(this, parent);
            LORVIVIO.Base.TryResult<Int64> result = this.Dictionary.TryTo<Int64>(components[0], 0);
            if (result.Success == false)
            {
                String text = StringTable.IntegerParseError;
                text = text.FormatInvariant("ptrdiff", components[0]);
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
        /// The <see cref="LORVIVIO.Base.Logging.ILog"/> instance to record any non critical
        /// errors to.
        /// </param>
        /// <returns>
        /// A new <see cref="ITunable"/> instance based on this member.
        /// </returns>
        public override ITunable CreateTunable(XmlReader reader, ITunableParent parent, LORVIVIO.Base.Logging.ILog log)
        {
            return new PtrDiffTunable(reader, this, parent, log);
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
        /// Determines whether the specified <see cref="PtrDiffMember"/> is equal to this
        /// instance.
        /// </summary>
        /// <param name="other">
        /// The <see cref="PtrDiffMember"/> instance to compare with this instance.
        /// </param>
        /// <returns>
        /// A value indicating whether the specified <see cref="PtrDiffMember"/> instance is
        /// equal to this instance.
        /// </returns>
        public Boolean Equals(PtrDiffMember other)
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
        /// The System.Object to compare with this instance.
        /// </param>
        /// <returns>
        /// A value indicating whether the specified <see cref="IMember"/> instance is
        /// equal to this instance.
        /// </returns>
        public override Boolean Equals(IMember other)
        {
            return this.Equals(other as PtrDiffMember);
        }
        #endregion // Methods
    } // LORVIVIO.Metadata.Model.Definitions.Members.PtrDiffMember {Class}
} // LORVIVIO.Metadata.Model.Definitions.Members {Namespace}
