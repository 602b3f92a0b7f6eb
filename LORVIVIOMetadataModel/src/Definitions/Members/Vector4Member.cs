/*
 * Defines the four-component field named Vector4, a member definition that creates Vector4Tunable
 * values for a parent. The CreateTunable overloads give a Vector4Tunable this definition and the
 * parent, with no values, with four floats parsed from strings, or with an XmlReader and log.
 * Structure and the other settings from the copy and XML constructors are held by
 * BaseVectorMember. Two members are equal only when they are the same object.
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
    public class Vector4Member : BaseVectorMember, IEquatable<Vector4Member>
    {

        #region Constructor(s)

        /// <summary>
        /// Constructor; from a parent structure.
        /// </summary>
        /// <param name="structure"></param>
        public Vector4Member(IStructure structure)
            : base(structure)
        {   
        }

        /// <summary>
        /// Copy Constructor.
        /// </summary>
        /// <param name="other">Another vector member to copy.</param>
        /// <param name="structure"></param>
        public Vector4Member(Vector4Member other, IStructure structure)
            : base(other, structure)
        {
        }

        /// <summary>
        /// XML constructor; from a member definition.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="structure"></param>
        public Vector4Member(XmlReader reader, IStructure structure)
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
            // Name for this field kind. It is distinct from Vec4VMember's name, although both have
            // a Dimension of 4.
            get { return "Vector4"; }
        }
        
        /// <summary>
        /// Vector dimensions.
        /// </summary>
        public override int Dimension
        {
            // Sets the exact number of strings the text overload needs and the number it parses:
            // four.
            get { return 4; }
        }

        #endregion // Properties

        #region Methods

        /// <summary>
        /// Self-clone.
        /// </summary>
        /// <returns></returns>
        public Vector4Member Clone()
        {
            // Uses the copy constructor with the same Structure, so the new member belongs to this
            // member's parent structure.
            return (new Vector4Member(this, Structure));
        }

        /// <summary>
        /// Create a tunable based on this member definition.
        /// </summary>
        /// <param name="parent"></param>
        /// <returns></returns>
        public override ITunable CreateTunable(ITunableParent parent)
        {
            // No components are supplied here, so the Vector4Tunable constructor provides the
            // starting value.
            return (new Tunables.Vector4Tunable(this, parent));
        }

        /// <summary>
        /// Create a new tunable from string components; a friendlier method to Disk/XML state.
        /// </summary>
        /// <param name="components"></param>
        /// <param name="parent"></param>
        /// <returns></returns>
        public override ITunable CreateTunable(List<String> components, ITunableParent parent)
        {
            // Checks the length before parsing. Three or five strings, or none, throw with 4 and
            // the actual count in the message; a null list fails on Count.
            if (components.Count != this.Dimension)
            {
                String format = Resources.StringTable.VectorComponentCountError;
                throw new InvalidOperationException(format.FormatInvariant(this.Dimension, components.Count.ToString()));
            }

            // Holds one float per component, in input order.
            float[] values = new float[this.Dimension];
            for (int n = 0; n < this.Dimension; ++n)
            {
                // If any component cannot be converted, the call throws and no Vector4Tunable is
                // created.
                TryResult<float> result = Dictionary.TryTo<float>(components[n], 0.0f);
                if (!result.Success)
                {
                    String format = Resources.StringTable.VectorParseError;
                    throw new InvalidOperationException(format.FormatInvariant(this.Dimension, components[n]));
                }
                // Set only after a successful conversion. If "0", "1", "0" and "1" all convert,
                // the array is {0f, 1f, 0f, 1f}.
                values[n] = result.Value;
            }

            return new Vector4Tunable(this, parent, values);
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
            // The Vector4Tunable constructor reads the value from XML and writes any messages to
            // log.
            return new Tunables.Vector4Tunable(reader, this, parent, log);
        }

        /// <summary>
        /// Deep-clone; for use in tunable array addition causing automatic
        /// ChildOfArray bubbling.
        /// </summary>
        /// <returns></returns>
        public override Object DeepClone()
        {
            // Returns Clone typed as Object, so callers must cast to Vector4Member.
            return (this.Clone());
        }

        #endregion // Methods

        #region IEquatable<Vector4Member> Interface
        
        /// <summary>
        /// Equality comparison.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(Vector4Member other)
        {
            // Returns false for null, including the null that Equals(IMember) passes for other
            // member types.
            if (null == other)
                return (false);

            // Compares references only: a clone or an identically configured member is unequal.
            return (Object.ReferenceEquals(other, this));
        }

        /// <summary>
        /// Equality comparison.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public override bool Equals(IMember other)
        {
            // Other member types become null through the as cast and compare unequal.
            return (this.Equals(other as Vector4Member));
        }

        #endregion // IEquatable<Vector4Member> Interface
        
    } // Vector4Member
}
