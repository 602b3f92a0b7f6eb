using System;
using System.Xml;
using LORVIVIO.Base.Logging;
using LORVIVIO.Metadata.Model.Tunables;

namespace LORVIVIO.Metadata.Model.Definitions.Members
{
    /// <summary>
    /// Represents a structure member that holds a set of flags.
    /// </summary>
    public class BitsetMember : MemberBase, IEquatable<BitsetMember>
    {
        #region Fields
        private const String BitsetTypeAtBitSet = "atBitSet";
        private const String BitsetTypeFixed = "fixed";
        private const String BitsetTypeFixed16 = "fixed16";
        private const String BitsetTypeFixed32 = "fixed32";
        private const String BitsetTypeFixed8 = "fixed8";
        private const String BitsetTypeGenerated = "generated";
        private const String XmlInitialAttr = "init";
        private const String XmlNumBitsAttr = "numBits";
        private const String XmlTypeAttr = "type";
        private const String XmlValuesAttr = "values";
        private String _initialValue;
        private String _numBits;
        private String _type;
        private String _values;
        #endregion // Fields

        #region Constructors
        /// <summary>
        /// Initialises a new instance of the <see cref="BitsetMember"/> class.
        /// </summary>
        /// <param name="structure">
        /// The structure definition instance this member is being defined for.
        /// </param>
        public BitsetMember(IStructure structure)
            : base(structure)
        {
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="BitsetMember"/> class as a copy of
        /// the specified member.
        /// </summary>
        /// <param name="other">
        /// The member to copy.
        /// </param>
        /// <param name="structure">
        /// The structure definition instance this member is being defined for.
        /// </param>
        public BitsetMember(BitsetMember other, IStructure structure)
            : base(other, structure)
        {
            this._initialValue = other._initialValue;
            this._numBits = other._numBits;
            this._type = other._type;
            this._values = other._values;
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="BitsetMember"/> class using the
        /// specified <see cref="XmlReader"/>.
        /// </summary>
        /// <param name="reader">
        /// The <see cref="XmlReader"/> that contains the data for this instance.
        /// </param>
        /// <param name="structure">
        /// The structure definition instance this member is being defined for.
        /// </param>
        public BitsetMember(XmlReader reader, IStructure structure)
            : base(reader, structure)
        {
            this.Deserialise(reader);
        }
        #endregion // Constructors

        #region Properties
        /// <summary>
        /// Gets or sets the flags that are set if no data has been specified, separated by
        /// spaces or '|'.
        /// </summary>
        public String InitialValue
        {
            get { return this._initialValue; }
            set { this.SetProperty(ref this._initialValue, value, "InitialValue"); }
        }

        /// <summary>
        /// Gets the number of named bits in this bitset; zero when the bitset is held as a
        /// single value. A fixed 8, 16 or 32 bit bitset defaults to its size.
        /// </summary>
        public Int32 NumBits
        {
            get
            {
                Int32 defaultNumBits = 0;
                switch (this.Type)
                {
                    case BitsetType.Fixed8:
                        defaultNumBits = 8;
                        break;
                    case BitsetType.Fixed16:
                        defaultNumBits = 16;
                        break;
                    case BitsetType.Fixed32:
                        defaultNumBits = 32;
                        break;
                }

                return this.Dictionary.To<Int32>(this._numBits, defaultNumBits);
            }
        }

        /// <summary>
        /// Gets the kind of bitset this member represents.
        /// </summary>
        public BitsetType Type
        {
            get { return this.GetTypeFromString(this._type); }
        }

        /// <summary>
        /// Gets the enumeration whose constants name the bits, or null.
        /// </summary>
        public IEnumeration Values
        {
            get
            {
                if (this._values == null || this.Dictionary == null)
                {
                    return null;
                }

                return this.Dictionary.GetEnumeration(this._values);
            }
        }

        /// <summary>
        /// Gets the name of the member type.
        /// </summary>
        public override String TypeName
        {
            get { return "bitset"; }
        }
        #endregion // Properties

        #region Methods
        /// <summary>
        /// Performs a deep clone (including references) of the object.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public BitsetMember Clone()
        {
            return new BitsetMember(this, this.Structure);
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
            return new BitsetTunable(this, parent);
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
            return new BitsetTunable(reader, this, parent, log);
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
        /// Determines whether the specified <see cref="BitsetMember"/> is equal to this
        /// instance.
        /// </summary>
        /// <param name="other">
        /// The <see cref="BitsetMember"/> instance to compare with this instance.
        /// </param>
        /// <returns>
        /// A value indicating whether the specified <see cref="BitsetMember"/> instance is
        /// equal to this instance.
        /// </returns>
        public Boolean Equals(BitsetMember other)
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
            return this.Equals(other as BitsetMember);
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
            this._initialValue = reader.GetAttribute(BitsetMember.XmlInitialAttr);
            this._numBits = reader.GetAttribute(BitsetMember.XmlNumBitsAttr);
            this._type = reader.GetAttribute(BitsetMember.XmlTypeAttr);
            this._values = reader.GetAttribute(BitsetMember.XmlValuesAttr);
            reader.Skip();
        }

        /// <summary>
        /// Converts the specified string to the corresponding bitset type.
        /// </summary>
        /// <param name="type">
        /// The name of the bitset type to convert.
        /// </param>
        /// <returns>
        /// The bitset type that corresponds with the name.
        /// </returns>
        private BitsetType GetTypeFromString(String type)
        {
            if (type == null)
            {
                return BitsetType.Unknown;
            }
            else if (String.Equals(type, BitsetMember.BitsetTypeFixed8))
            {
                return BitsetType.Fixed8;
            }
            else if (String.Equals(type, BitsetMember.BitsetTypeFixed16))
            {
                return BitsetType.Fixed16;
            }
            else if (String.Equals(type, BitsetMember.BitsetTypeFixed32))
            {
                return BitsetType.Fixed32;
            }
            else if (String.Equals(type, BitsetMember.BitsetTypeFixed))
            {
                return BitsetType.Fixed;
            }
            else if (String.Equals(type, BitsetMember.BitsetTypeAtBitSet))
            {
                return BitsetType.AtBitSet;
            }
            else if (String.Equals(type, BitsetMember.BitsetTypeGenerated))
            {
                return BitsetType.Generated;
            }

            return BitsetType.Unrecognised;
        }
        #endregion // Methods
    } // LORVIVIO.Metadata.Model.Definitions.Members.BitsetMember {Class}
} // LORVIVIO.Metadata.Model.Definitions.Members {Namespace}
