using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using LORVIVIO.Base.Extensions;
using LORVIVIO.Editor.Model;
using LORVIVIO.Metadata.Model.Resources;
using LORVIVIO.Metadata.Model.Tunables;

namespace LORVIVIO.Metadata.Model.Definitions.Members
{
    /// <summary>
    /// The base of the vector members: reads the initial value, range, precision and vector
    /// type attributes, and converts them through the dictionary.
    /// </summary>
    public abstract class BaseVectorMember : MemberBase, IHasRange<float>, IHasPrecision
    {
        #region Fields
        private const string VectorTypeColour = "colour";
        private const string XmlHighPrecisionAttr = "highPrecision";
        private const string XmlInitialAttr = "init";
        private const string XmlMaxAttr = "max";
        private const string XmlMinAttr = "min";
        private const string XmlTypeAttr = "type";
        private string _highPrecision;
        private string _initialValue;
        private string _maximum;
        private string _minimum;
        private string _type;
        #endregion // Fields

        #region Constructors
        /// <summary>
        /// Initialises a new instance of the <see cref="BaseVectorMember"/> class.
        /// </summary>
        protected BaseVectorMember(IStructure structure)
            : base(structure)
        {
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="BaseVectorMember"/> class as a copy of
        /// another member.
        /// </summary>
        protected BaseVectorMember(BaseVectorMember other, IStructure structure)
            : base(other, structure)
        {
            _highPrecision = other._highPrecision;
            _initialValue = other._initialValue;
            _maximum = other._maximum;
            _minimum = other._minimum;
            _type = other._type;
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="BaseVectorMember"/> class from the
        /// element the reader stands on, and moves the reader past it.
        /// </summary>
        protected BaseVectorMember(XmlReader reader, IStructure structure)
            : base(reader, structure)
        {
            _highPrecision = reader.GetAttribute(XmlHighPrecisionAttr);
            _initialValue = reader.GetAttribute(XmlInitialAttr);
            _maximum = reader.GetAttribute(XmlMaxAttr);
            _minimum = reader.GetAttribute(XmlMinAttr);
            _type = reader.GetAttribute(XmlTypeAttr);
            reader.Skip();
        }
        #endregion // Constructors

        #region Properties
        /// <summary>
        /// Gets the number of components of the vector.
        /// </summary>
        public abstract int Dimension { get; }

        /// <summary>
        /// Gets or sets a value indicating whether the values are written in high precision.
        /// </summary>
        public bool HighPrecision
        {
            get { return Dictionary.To<bool>(_highPrecision, false); }
            set { SetProperty(ref _highPrecision, value.ToString()); }
        }

        /// <summary>
        /// Gets or sets the initial components, given as one value for all components or as
        /// one value per component.
        /// </summary>
        public float[] InitialValue
        {
            get
            {
                float single = Dictionary.To<float>(_initialValue, 0.0f);
                return Dictionary.TryTo<float>(_initialValue, Dimension, single).Value;
            }

            set
            {
                string initialValue = String.Join(
                    ", ", value.Select(v => v.ToString(CultureInfo.InvariantCulture)));
                SetProperty(ref _initialValue, initialValue);
            }
        }

        /// <summary>
        /// Gets or sets the maximum value of each component.
        /// </summary>
        public float Maximum
        {
            get { return Dictionary.To<float>(_maximum, 3.402823466E+35f); }
            set { SetProperty(ref _maximum, value.ToString(CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        /// Gets or sets the minimum value of each component.
        /// </summary>
        public float Minimum
        {
            get { return Dictionary.To<float>(_minimum, -3.402823466E+35f); }
            set { SetProperty(ref _minimum, value.ToString(CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        /// Gets a value indicating whether this member represents a colour value.
        /// </summary>
        public virtual bool RepresentsColourValue
        {
            get { return false; }
        }

        /// <summary>
        /// Gets or sets the kind of vector this member represents.
        /// </summary>
        public VectorType Type
        {
            get
            {
                if (_type == null)
                {
                    return VectorType.Standard;
                }

                return _type == VectorTypeColour ? VectorType.Colour : VectorType.Unrecognised;
            }

            set { SetProperty(ref _type, value == VectorType.Colour ? VectorTypeColour : null); }
        }
        #endregion // Properties

        #region Methods
        /// <summary>
        /// Returns a new tunable of this member from the string components of its value.
        /// </summary>
        public abstract ITunable CreateTunable(List<string> components, ITunableParent parent);

        /// <summary>
        /// Checks that the attributes convert to their types.
        /// </summary>
        public override ValidationResult Validate(bool recursive)
        {
            ValidationResult result = new ValidationResult();
            ValidateBaseProperties(result);
            string[] names = { XmlMinAttr, XmlMaxAttr };
            string[] values = { _minimum, _maximum };
            for (int i = 0; i < names.Length; i++)
            {
                if (!Dictionary.Validate<float>(values[i], true))
                {
                    string message = StringTable.FormatAttributeWarning.FormatCurrent(
                        names[i], values[i], "float");
                    result.AddWarning(message, Location);
                }
            }

            return result;
        }
        #endregion // Methods
    } // LORVIVIO.Metadata.Model.Definitions.Members.BaseVectorMember {Class}
} // LORVIVIO.Metadata.Model.Definitions.Members {Namespace}
