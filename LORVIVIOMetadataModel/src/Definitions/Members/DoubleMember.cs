using System;
using System.Xml;
using LORVIVIO.Base.Extensions;
using LORVIVIO.Base.Logging;
using LORVIVIO.Metadata.Model.Tunables;

namespace LORVIVIO.Metadata.Model.Definitions.Members
{
    /// <summary>
    /// Represents a structure member that holds a double precision floating point value.
    /// </summary>
    public class DoubleMember : MemberBase, IEquatable<DoubleMember>
    {
        #region Fields
        private const String XmlHighPrecisionAttr = "highPrecision";
        private const String XmlInitialAttr = "init";
        private const String XmlMaxAttr = "max";
        private const String XmlMinAttr = "min";
        private String _highPrecision;
        private String _initialValue;
        private String _maximum;
        private String _minimum;
        #endregion // Fields

        #region Constructors
        /// <summary>
        /// Initialises a new instance of the <see cref="DoubleMember"/> class.
        /// </summary>
        /// <param name="structure">
        /// The structure definition instance this member is being defined for.
        /// </param>
        public DoubleMember(IStructure structure)
            : base(structure)
        {
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="DoubleMember"/> class as a copy of
        /// the specified member.
        /// </summary>
        /// <param name="other">
        /// The member to copy.
        /// </param>
        /// <param name="structure">
        /// The structure definition instance this member is being defined for.
        /// </param>
        public DoubleMember(DoubleMember other, IStructure structure)
            : base(other, structure)
        {
            this._highPrecision = other._highPrecision;
            this._initialValue = other._initialValue;
            this._maximum = other._maximum;
            this._minimum = other._minimum;
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="DoubleMember"/> class using the
        /// specified <see cref="XmlReader"/>.
        /// </summary>
        /// <param name="reader">
        /// The <see cref="XmlReader"/> that contains the data for this instance.
        /// </param>
        /// <param name="structure">
        /// The structure definition instance this member is being defined for.
        /// </param>
        public DoubleMember(XmlReader reader, IStructure structure)
            : base(reader, structure)
        {
            this.Deserialise(reader);
        }
        #endregion // Constructors

        #region Properties
        /// <summary>
        /// Gets or sets a value indicating whether the xml output should be done in
        /// high precision.
        /// </summary>
        public Boolean HighPrecision
        {
            get { return this.Dictionary.To<Boolean>(this._highPrecision, false); }
            set { this.SetProperty(ref this._highPrecision, value.ToString(), "HighPrecision"); }
        }

        /// <summary>
        /// Gets or sets the initial value of this member if no data has been specified.
        /// </summary>
        public Double InitialValue
        {
            get
            {
                return this.Dictionary.To<Double>(this._initialValue, 0.0);
            }
            set
            {
                this.SetProperty(ref this._initialValue, value.ToStringInvariant(), "InitialValue");
            }
        }

        /// <summary>
        /// Gets or sets the maximum value that this member can have.
        /// </summary>
        public Double Maximum
        {
            get { return this.Dictionary.To<Double>(this._maximum, Double.MaxValue); }
            set { this.SetProperty(ref this._maximum, value.ToStringInvariant(), "Maximum"); }
        }

        /// <summary>
        /// Gets or sets the minimum value that this member can have.
        /// </summary>
        public Double Minimum
        {
            get { return this.Dictionary.To<Double>(this._minimum, Double.MinValue); }
            set { this.SetProperty(ref this._minimum, value.ToStringInvariant(), "Minimum"); }
        }

        /// <summary>
        /// Gets the name of the member type.
        /// </summary>
        public override String TypeName
        {
            get { return "double"; }
        }
        #endregion // Properties

        #region Methods
        /// <summary>
        /// Performs a deep clone (including references) of the object.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public DoubleMember Clone()
        {
            return new DoubleMember(this, this.Structure);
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
            return new DoubleTunable(this, parent);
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
            return new DoubleTunable(reader, this, parent, log);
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
        /// Determines whether the specified <see cref="DoubleMember"/> is equal to this
        /// instance.
        /// </summary>
        /// <param name="other">
        /// The <see cref="DoubleMember"/> instance to compare with this instance.
        /// </param>
        /// <returns>
        /// A value indicating whether the specified <see cref="DoubleMember"/> instance is
        /// equal to this instance.
        /// </returns>
        public Boolean Equals(DoubleMember other)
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
            return this.Equals(other as DoubleMember);
        }

        /// <summary>
        /// Deserialises the member definition data using the specified
        /// <see cref="XmlReader"/>.
        /// </summary>
        /// <param name="reader">
        /// The <see cref="XmlReader"/> that contains the data for this instance.
        /// </param>
        private void Deserialise(XmlReader reader)
        {
            this._highPrecision = reader.GetAttribute(DoubleMember.XmlHighPrecisionAttr);
            this._initialValue = reader.GetAttribute(DoubleMember.XmlInitialAttr);
            this._maximum = reader.GetAttribute(DoubleMember.XmlMaxAttr);
            this._minimum = reader.GetAttribute(DoubleMember.XmlMinAttr);
            reader.Skip();
        }
        #endregion // Methods
    } // LORVIVIO.Metadata.Model.Definitions.Members.DoubleMember {Class}
} // LORVIVIO.Metadata.Model.Definitions.Members {Namespace}
