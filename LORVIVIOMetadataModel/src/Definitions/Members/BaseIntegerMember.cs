using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using LORVIVIO.Base.Extensions;
using LORVIVIO.Editor.Model;
using LORVIVIO.Metadata.Model.Resources;
using LORVIVIO.Metadata.Model.Tunables;

namespace LORVIVIO.Metadata.Model.Definitions.Members
{
    /// <summary>
    /// The base of the integer members: reads the initial value, range, step and integer type
    /// attributes, and converts them through the dictionary.
    /// </summary>
    /// <typeparam name="T">
    /// The integer type of the member's value.
    /// </typeparam>
    public abstract class BaseIntegerMember<T> :
        MemberBase, IScalarMember, IHasInitialValue<T>, IHasRange<T>, IHasStep<T>
    {
        #region Fields
        private const string IntegerTypeColour = "colour";
        private const string XmlInitialAttr = "init";
        private const string XmlMaxAttr = "max";
        private const string XmlMinAttr = "min";
        private const string XmlStepAttr = "step";
        private const string XmlTypeAttr = "type";
        private string _initialValue;
        private string _maximum;
        private string _minimum;
        private string _step;
        private string _type;
        #endregion // Fields

        #region Constructors
        /// <summary>
        /// Initialises a new instance of the <see cref="BaseIntegerMember{T}"/> class.
        /// </summary>
        protected BaseIntegerMember(IStructure structure)
            : base(structure)
        {
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="BaseIntegerMember{T}"/> class as a copy
        /// of another member.
        /// </summary>
        protected BaseIntegerMember(BaseIntegerMember<T> other, IStructure structure)
            : base(other, structure)
        {
            _initialValue = other._initialValue;
            _maximum = other._maximum;
            _minimum = other._minimum;
            _step = other._step;
            _type = other._type;
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="BaseIntegerMember{T}"/> class from the
        /// element the reader stands on, and moves the reader past it.
        /// </summary>
        protected BaseIntegerMember(XmlReader reader, IStructure structure)
            : base(reader, structure)
        {
            _initialValue = reader.GetAttribute(XmlInitialAttr);
            _maximum = reader.GetAttribute(XmlMaxAttr);
            _minimum = reader.GetAttribute(XmlMinAttr);
            _step = reader.GetAttribute(XmlStepAttr);
            _type = reader.GetAttribute(XmlTypeAttr);
            reader.Skip();
        }
        #endregion // Constructors

        #region Properties
        /// <summary>
        /// Gets or sets the initial value of this member if no data has been specified.
        /// </summary>
        public T InitialValue
        {
            get { return Dictionary.To<T>(_initialValue, DefaultInitialValue); }
            set { SetProperty(ref _initialValue, ToInvariant(value)); }
        }

        /// <summary>
        /// Gets or sets the maximum value that this member can have.
        /// </summary>
        public T Maximum
        {
            get { return Dictionary.To<T>(_maximum, DefaultMaximumValue); }
            set { SetProperty(ref _maximum, ToInvariant(value)); }
        }

        /// <summary>
        /// Gets or sets the minimum value that this member can have.
        /// </summary>
        public T Minimum
        {
            get { return Dictionary.To<T>(_minimum, DefaultMinimumValue); }
            set { SetProperty(ref _minimum, ToInvariant(value)); }
        }

        /// <summary>
        /// Gets a value indicating whether this member represents a colour value.
        /// </summary>
        public virtual bool RepresentsColourValue
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the number of components this scalar member contains.
        /// </summary>
        public int ScalarComponentCount
        {
            get { return 1; }
        }

        /// <summary>
        /// Gets the name of the scalar tunable content.
        /// </summary>
        public abstract string ScalarContent { get; }

        /// <summary>
        /// Gets or sets the step value used when editing this member.
        /// </summary>
        public T Step
        {
            get { return Dictionary.To<T>(_step, DefaultStepValue); }
            set { SetProperty(ref _step, ToInvariant(value)); }
        }

        /// <summary>
        /// Gets or sets the kind of integer this member represents.
        /// </summary>
        public IntegerType Type
        {
            get
            {
                if (_type == null)
                {
                    return IntegerType.Standard;
                }

                return _type == IntegerTypeColour ? IntegerType.Colour : IntegerType.Unrecognised;
            }

            set { SetProperty(ref _type, value == IntegerType.Colour ? IntegerTypeColour : null); }
        }

        /// <summary>
        /// Gets the initial value for this member when no default value has been provided.
        /// </summary>
        protected abstract T DefaultInitialValue { get; }

        /// <summary>
        /// Gets the maximum value for this member when no maximum value has been provided.
        /// </summary>
        protected abstract T DefaultMaximumValue { get; }

        /// <summary>
        /// Gets the minimum value for this member when no minimum value has been provided.
        /// </summary>
        protected abstract T DefaultMinimumValue { get; }

        /// <summary>
        /// Gets the step value for this member when no step value has been provided.
        /// </summary>
        protected abstract T DefaultStepValue { get; }
        #endregion // Properties

        #region Methods
        /// <summary>
        /// Returns a new tunable of this member from the string components of its value.
        /// </summary>
        public abstract ITunable CreateTunable(List<string> components, ITunableParent parent);

        /// <summary>
        /// Checks that the attributes convert to the member's type.
        /// </summary>
        public override ValidationResult Validate(bool recursive)
        {
            ValidationResult result = new ValidationResult();
            ValidateBaseProperties(result);
            string[] names = { XmlInitialAttr, XmlMinAttr, XmlMaxAttr, XmlStepAttr };
            string[] values = { _initialValue, _minimum, _maximum, _step };
            for (int i = 0; i < names.Length; i++)
            {
                if (!Dictionary.Validate<T>(values[i], true))
                {
                    string message = StringTable.FormatAttributeWarning.FormatCurrent(
                        names[i], values[i], TypeName);
                    result.AddWarning(message, Location);
                }
            }

            if (Type == IntegerType.Unrecognised)
            {
                result.AddWarning(StringTable.UnrecognisedIntTypeWarning, Location);
            }

            return result;
        }

        /// <summary>
        /// Writes the value with the invariant culture.
        /// </summary>
        private static string ToInvariant(T value)
        {
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
        #endregion // Methods
    } // LORVIVIO.Metadata.Model.Definitions.Members.BaseIntegerMember{T} {Class}
} // LORVIVIO.Metadata.Model.Definitions.Members {Namespace}
