/*
 * Defines the three-component field named Vector3, a member definition that creates Vector3Tunable
 * values and can mark itself as a colour. Each CreateTunable overload passes this definition and
 * the parent to a Vector3Tunable constructor, either with defaults, with three floats parsed from
 * strings, or with an XmlReader and log. Type, Structure and the other settings the base
 * constructors fill in live in BaseVectorMember. Equality means the same instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using LORVIVIO.Base;
using LORVIVIO.Base.Extensions;
using LORVIVIO.Base.Logging;
using LORVIVIO.Metadata.Model.Tunables;

namespace LORVIVIO.Metadata.Model.Definitions.Members
{
    /// <summary>
    /// Vector value member.
    /// </summary>
    public class Vector3Member : BaseVectorMember, IEquatable<Vector3Member>
    {

        #region Constructor(s)

        /// <summary>
        /// Constructor; from a parent structure.
        /// </summary>
        /// <param name="structure"></param>
        public Vector3Member(IStructure structure)
            : base(structure)
        {   
        }

        /// <summary>
        /// Copy Constructor.
        /// </summary>
        /// <param name="other">Another vector member to copy.</param>
        /// <param name="structure"></param>
        public Vector3Member(Vector3Member other, IStructure structure)
            : base(other, structure)
        {
        }

        /// <summary>
        /// XML constructor; from a member definition.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="structure"></param>
        public Vector3Member(XmlReader reader, IStructure structure)
            : base(reader, structure)
        {
        }

        #endregion // Constructor(s)

        #region Properties
        
        /// <summary>
        /// Whether this member represents a colour value.
        /// </summary>
        public override bool RepresentsColourValue
        {
            // Reads Type from the base class; this member only reports whether that setting marks
            // it as a colour.
            get
            {
                // True only for VectorType.Colour; all other Type values give false.
                return Type == VectorType.Colour;
            }
        }

        /// <summary>
        /// Vector type name.
        /// </summary>
        public override String TypeName
        {
            // Name for this field kind. Vec3VMember also has a Dimension of 3 but is named
            // differently.
            get { return "Vector3"; }
        }
        
        /// <summary>
        /// Vector dimensions.
        /// </summary>
        public override int Dimension
        {
            // Serves as the exact component count and the parse loop bound for the string
            // overload: three entries.
            get { return 3; }
        }

        #endregion // Properties

        #region Methods

        /// <summary>
        /// Self-clone.
        /// </summary>
        /// <returns></returns>
        public Vector3Member Clone()
        {
            // Builds a copy through the copy constructor under the same Structure, so the copy
            // stays in the same parent structure.
            return (new Vector3Member(this, Structure));
        }

        /// <summary>
        /// Create a tunable based on this member definition.
        /// </summary>
        /// <param name="parent"></param>
        /// <returns></returns>
        public override ITunable CreateTunable(ITunableParent parent)
        {
            // Default path: with no components supplied, the Vector3Tunable constructor chooses
            // the starting value.
            return (new Tunables.Vector3Tunable(this, parent));
        }

        /// <summary>
        /// Create a new tunable from string components; a friendlier method to Disk/XML state.
        /// </summary>
        /// <param name="components"></param>
        /// <param name="parent"></param>
        /// <returns></returns>
        public override ITunable CreateTunable(List<String> components, ITunableParent parent)
        {
            // The length must match before parsing starts. Two or four strings, or an empty list,
            // throw with 3 and the actual count in the message; a null list fails on Count.
            if (components.Count != this.Dimension)
            {
                String format = Resources.StringTable.VectorComponentCountError;
                throw new InvalidOperationException(format.FormatInvariant(this.Dimension, components.Count.ToString()));
            }

            // Filled component by component in list order.
            float[] values = new float[this.Dimension];
            for (int n = 0; n < this.Dimension; ++n)
            {
                // Conversion failure on any entry throws at once, so a Vector3Tunable is never
                // created from partly parsed text.
                TryResult<float> result = Dictionary.TryTo<float>(components[n], 0.0f);
                if (!result.Success)
                {
                    String format = Resources.StringTable.VectorParseError;
                    throw new InvalidOperationException(format.FormatInvariant(this.Dimension, components[n]));
                }
                // Written only after success. If "1", "0" and "0.5" all convert, the array is {1f,
                // 0f, 0.5f}.
                values[n] = result.Value;
            }

            return new Vector3Tunable(this, parent, values);
        }

        /// <summary>
        /// Create an XML tunable; using an XmlReader stream.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="parent"></param>
        /// <param name="log"></param>
        /// <returns></returns>
        public override ITunable CreateTunable(XmlReader reader, ITunableParent parent, ILog log)
        {
            // All XML reading, and any messages sent to log, are handled by the Vector3Tunable
            // constructor.
            return new Tunables.Vector3Tunable(reader, this, parent, log);
        }

        /// <summary>
        /// Deep-clone; for use in tunable array addition causing automatic
        /// ChildOfArray bubbling.
        /// </summary>
        /// <returns></returns>
        public override Object DeepClone()
        {
            // Returns Clone as an Object, so callers that need a Vector3Member must cast.
            return (this.Clone());
        }

        #endregion // Methods

        #region IEquatable<Vector3Member> Interface
        
        /// <summary>
        /// Equality comparison.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(Vector3Member other)
        {
            // Null returns false. Equals(IMember) passes null here for members of other types.
            if (null == other)
                return (false);

            // Reference identity only, so a clone of this member is not equal to it.
            return (Object.ReferenceEquals(other, this));
        }

        /// <summary>
        /// Equality comparison.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public override bool Equals(IMember other)
        {
            // The as cast yields null for any other member type, which makes the comparison false.
            return (this.Equals(other as Vector3Member));
        }

        #endregion // IEquatable<Vector3Member> Interface
        
    } // Vector3Member
}
