using System;
using System.Globalization;
using System.Linq;
using System.Xml;
using LORVIVIO.Base.Logging;
using LORVIVIO.Metadata.Model.Tunables;

namespace LORVIVIO.Metadata.Model.Definitions.Members
{
    /// <summary>
    /// Represents a structure member that holds a matrix of four rows of four components.
    /// </summary>
    public class Matrix44Member : MemberBase, IEquatable<Matrix44Member>, IHasRange<Single>, IHasPrecision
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
        /// Initialises a new instance of the <see cref="Matrix44Member"/> class.
        /// </summary>
        /// <param name="structure">
        /// The structure definition instance this member is being defined for.
        /// </param>
        public Matrix44Member(IStructure structure)
            : base(structure)
        {
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="Matrix44Member"/> class using the
        /// specified member as the base.
        /// </summary>
        /// <param name="other">
        /// The member to base this instance on.
        /// </param>
        /// <param name="structure">
        /// The structure definition instance this member is being defined for.
        /// </param>
        public Matrix44Member(Matrix44Member other, IStructure structure)
            : base(other, structure)
        {
            this._highPrecision = other._highPrecision;
            this._initialValue = other._initialValue;
            this._maximum = other._maximum;
            this._minimum = other._minimum;
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="Matrix44Member"/> class using the
        /// specified <see cref="XmlReader"/>.
        /// </summary>
        /// <param name="reader">
        /// The <see cref="XmlReader"/> that contains the data for this instance.
        /// </param>
        /// <param name="structure">
        /// The structure definition instance this member is being defined for.
        /// </param>
        public Matrix44Member(XmlReader reader, IStructure structure)
            : base(reader, structure)
        {
            this.Deserialise(reader);
        }
        #endregion // Constructors

        #region Properties
        /// <summary>
        /// Gets the number of rows of the matrix.
        /// </summary>
        public Int32 DimensionHeight
        {
            get { return 4; }
        }

        /// <summary>
        /// Gets the number of components in each row of the matrix.
        /// </summary>
        public Int32 DimensionWidth
        {
            get { return 4; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the values are written in high precision.
        /// </summary>
        public Boolean HighPrecision
        {
            get { return this.Dictionary.To<Boolean>(this._highPrecision, false); }
            set { this.SetProperty(ref this._highPrecision, value.ToString(), "HighPrecision"); }
        }

        /// <summary>
        /// Gets or sets the initial components, row by row; missing components are zero.
        /// </summary>
        public Single[] InitialValue
        {
            get
            {
                Int32 count = this.DimensionWidth * this.DimensionHeight;
                return this.Dictionary.TryTo<Single>(this._initialValue, count, 0.0f).Value;
            }

            set
            {
                String initialValue = String.Join(
                    ", ", value.Select(v => v.ToString(CultureInfo.InvariantCulture)));
                this.SetProperty(ref this._initialValue, initialValue, "InitialValue");
            }
        }

        /// <summary>
        /// Gets or sets the maximum value of each component.
        /// </summary>
        public Single Maximum
        {
            get { return this.Dictionary.To<Single>(this._maximum, 3.402823466E+35f); }
            set { this.SetProperty(ref this._maximum, value.ToString(CultureInfo.InvariantCulture), "Maximum"); }
        }

        /// <summary>
        /// Gets or sets the minimum value of each component.
        /// </summary>
        public Single Minimum
        {
            get { return this.Dictionary.To<Single>(this._minimum, -3.402823466E+35f); }
            set { this.SetProperty(ref this._minimum, value.ToString(CultureInfo.InvariantCulture), "Minimum"); }
        }

        /// <summary>
        /// Gets the name of the member type.
        /// </summary>
        public override String TypeName
        {
            get { return "Matrix44"; }
        }
        #endregion // Properties

        #region Methods
        /// <summary>
        /// Performs a deep clone (including references) of the object.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public Matrix44Member Clone()
        {
            return new Matrix44Member(this, this.Structure);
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
            return new Matrix44Tunable(this, parent);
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
            return new Matrix44Tunable(reader, this, parent, log);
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
        /// Determines whether the specified <see cref="Matrix44Member"/> is equal to this
        /// instance.
        /// </summary>
        /// <param name="other">
        /// The <see cref="Matrix44Member"/> instance to compare with this instance.
        /// </param>
        /// <returns>
        /// A value indicating whether the specified <see cref="Matrix44Member"/> instance is
        /// equal to this instance.
        /// </returns>
        public Boolean Equals(Matrix44Member other)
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
            return this.Equals(other as Matrix44Member);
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
            this._highPrecision = reader.GetAttribute(Matrix44Member.XmlHighPrecisionAttr);
            this._initialValue = reader.GetAttribute(Matrix44Member.XmlInitialAttr);
            this._maximum = reader.GetAttribute(Matrix44Member.XmlMaxAttr);
            this._minimum = reader.GetAttribute(Matrix44Member.XmlMinAttr);
            reader.Skip();
        }
        #endregion // Methods
    } // LORVIVIO.Metadata.Model.Definitions.Members.Matrix44Member {Class}
} // LORVIVIO.Metadata.Model.Definitions.Members {Namespace}
