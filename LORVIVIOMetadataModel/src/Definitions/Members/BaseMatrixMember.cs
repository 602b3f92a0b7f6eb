using System;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace LORVIVIO.Metadata.Model.Definitions.Members
{
    /// <summary>
    /// The base of the matrix members: reads the initial value, range and precision
    /// attributes, and converts them through the dictionary.
    /// </summary>
    public abstract class BaseMatrixMember : MemberBase, IHasRange<Single>, IHasPrecision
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
        /// Initialises a new instance of the <see cref="BaseMatrixMember"/> class.
        /// </summary>
        /// <param name="structure">
        /// The structure definition instance this member is being defined for.
        /// </param>
        protected BaseMatrixMember(IStructure structure)
            : base(structure)
        {
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="BaseMatrixMember"/> class using the
        /// specified member as the base.
        /// </summary>
        /// <param name="other">
        /// The member to base this instance on.
        /// </param>
        /// <param name="structure">
        /// The structure definition instance this member is being defined for.
        /// </param>
        protected BaseMatrixMember(BaseMatrixMember other, IStructure structure)
            : base(other, structure)
        {
            this._highPrecision = other._highPrecision;
            this._initialValue = other._initialValue;
            this._maximum = other._maximum;
            this._minimum = other._minimum;
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="BaseMatrixMember"/> class using the
        /// specified <see cref="XmlReader"/>.
        /// </summary>
        /// <param name="reader">
        /// The <see cref="XmlReader"/> that contains the data for this instance.
        /// </param>
        /// <param name="structure">
        /// The structure definition instance this member is being defined for.
        /// </param>
        protected BaseMatrixMember(XmlReader reader, IStructure structure)
            : base(reader, structure)
        {
            this.Deserialise(reader);
        }
        #endregion // Constructors

        #region Properties
        /// <summary>
        /// Gets the number of rows of the matrix.
        /// </summary>
        public abstract Int32 DimensionHeight { get; }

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
        #endregion // Properties

        #region Methods
        /// <summary>
        /// Deserialises the member definition data using the specified
        /// <see cref="XmlReader"/>.
        /// </summary>
        /// <param name="reader">
        /// The <see cref="XmlReader"/> that contains the data for this instance.
        /// </param>
        private void Deserialise(XmlReader reader)
        {
            this._highPrecision = reader.GetAttribute(BaseMatrixMember.XmlHighPrecisionAttr);
            this._initialValue = reader.GetAttribute(BaseMatrixMember.XmlInitialAttr);
            this._maximum = reader.GetAttribute(BaseMatrixMember.XmlMaxAttr);
            this._minimum = reader.GetAttribute(BaseMatrixMember.XmlMinAttr);
            reader.Skip();
        }
        #endregion // Methods
    } // LORVIVIO.Metadata.Model.Definitions.Members.BaseMatrixMember {Class}
} // LORVIVIO.Metadata.Model.Definitions.Members {Namespace}
