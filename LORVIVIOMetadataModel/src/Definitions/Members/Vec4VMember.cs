/*
 * Defines the four-component field named Vec4V, a member definition whose job is to create
 * Vec4VTunable values. The CreateTunable overloads give a Vec4VTunable this definition and the
 * parent, together with no values, four floats parsed from strings, or an XmlReader and log. The
 * member's own settings, including Structure, sit in BaseVectorMember and are filled by the base
 * constructors. Equality is reference identity.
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
    public class Vec4VMember : BaseVectorMember, IEquatable<Vec4VMember>
    {

        #region Constructor(s)

        /// <summary>
        /// Constructor; from a parent structure.
        /// </summary>
        /// <param name="structure"></param>
        public Vec4VMember(IStructure structure)
            : base(structure)
        {   
        }

        /// <summary>
        /// Copy Constructor.
        /// </summary>
        /// <param name="other">Another vector member to copy.</param>
        /// <param name="structure"></param>
        public Vec4VMember(Vec4VMember other, IStructure structure)
            : base(other, structure)
        {
        }

        /// <summary>
        /// XML constructor; from a member definition.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="structure"></param>
        public Vec4VMember(XmlReader reader, IStructure structure)
            : base(reader, structure)
        {
        }

        #endregion // Constructor(s)

        #region Properties

        /// <summary>
        /// Vector type name.
        /// </summary>
        public override String TypeName
        {
            // Name for this field kind. Vector4Member has the same Dimension of 4 but a different
            // name.
            get { return "Vec4V"; }
        }
        
        /// <summary>
        /// Vector dimensions.
        /// </summary>
        public override int Dimension
        {
            // Sets both the required number of strings and the parse loop bound, so exactly four
            // components are accepted.
            get { return 4; }
        }

        #endregion // Properties

        #region Methods

        /// <summary>
        /// Self-clone.
        /// </summary>
        /// <returns></returns>
        public Vec4VMember Clone()
        {
            // Copies this member through the copy constructor under the same Structure, so the
            // copy has the same parent structure.
            return (new Vec4VMember(this, Structure));
        }

        /// <summary>
        /// Create a tunable based on this member definition.
        /// </summary>
        /// <param name="parent"></param>
        /// <returns></returns>
        public override ITunable CreateTunable(ITunableParent parent)
        {
            // Used when no value is supplied; the Vec4VTunable constructor decides the starting
            // components.
            return (new Tunables.Vec4VTunable(this, parent));
        }

        /// <summary>
        /// Create a new tunable from string components; a friendlier method to Disk/XML state.
        /// </summary>
        /// <param name="components"></param>
        /// <param name="parent"></param>
        /// <returns></returns>
        public override ITunable CreateTunable(List<String> components, ITunableParent parent)
        {
            // The count is checked before any parsing. Three or five strings, or none, throw with
            // 4 and the actual count in the message; a null list fails on Count.
            if (components.Count != this.Dimension)
            {
                String format = Resources.StringTable.VectorComponentCountError;
                throw new InvalidOperationException(format.FormatInvariant(this.Dimension, components.Count.ToString()));
            }

            // One float per component, kept in input order.
            float[] values = new float[this.Dimension];
            for (int n = 0; n < this.Dimension; ++n)
            {
                // A single unconvertible component throws, so partly parsed input never produces a
                // Vec4VTunable.
                TryResult<float> result = Dictionary.TryTo<float>(components[n], 0.0f);
                if (!result.Success)
                {
                    String format = Resources.StringTable.VectorParseError;
                    throw new InvalidOperationException(format.FormatInvariant(this.Dimension, components[n]));
                }
                // Set only after a successful conversion. If "1", "2", "3" and "4" all convert,
                // the array is {1f, 2f, 3f, 4f}.
                values[n] = result.Value;
            }

            return new Vec4VTunable(this, parent, values);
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
            // XML parsing and any messages to log are handled entirely by the Vec4VTunable
            // constructor.
            return new Tunables.Vec4VTunable(reader, this, parent, log);
        }

        /// <summary>
        /// Deep-clone; for use in tunable array addition causing automatic
        /// ChildOfArray bubbling.
        /// </summary>
        /// <returns></returns>
        public override Object DeepClone()
        {
            // Returns Clone as an Object, so a caller needs a cast to get a Vec4VMember.
            return (this.Clone());
        }

        #endregion // Methods

        #region IEquatable<Vec4VMember> Interface
        
        /// <summary>
        /// Equality comparison.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(Vec4VMember other)
        {
            // Returns false for null, which is also what Equals(IMember) passes for members of
            // other types.
            if (null == other)
                return (false);

            // Identity test: a clone or a separately built member with the same settings is
            // unequal.
            return (Object.ReferenceEquals(other, this));
        }

        /// <summary>
        /// Equality comparison.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public override bool Equals(IMember other)
        {
            // The as cast gives null for any other member type, so those always compare unequal.
            return (this.Equals(other as Vec4VMember));
        }

        #endregion // IEquatable<Vec4VMember> Interface
        
    } // Vec4VMember
}
