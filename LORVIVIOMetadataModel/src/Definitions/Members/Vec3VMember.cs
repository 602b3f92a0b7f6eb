/*
 * Defines the three-component field named Vec3V, a member definition that produces Vec3VTunable
 * values and can also mark itself as a colour. Each CreateTunable overload gives this definition
 * and the parent to a Vec3VTunable constructor, with default values, with floats parsed from
 * exactly three strings, or with an XmlReader and log. Structure, Type and everything the copy and
 * XML constructors set up are kept in BaseVectorMember. Members compare equal only when they are
 * the same instance.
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
    public class Vec3VMember : BaseVectorMember, IEquatable<Vec3VMember>
    {

        #region Constructor(s)

        /// <summary>
        /// Constructor; from a parent structure.
        /// </summary>
        /// <param name="structure"></param>
        public Vec3VMember(IStructure structure)
            : base(structure)
        {   
        }

        /// <summary>
        /// Copy Constructor.
        /// </summary>
        /// <param name="other">Another vector member to copy.</param>
        /// <param name="structure"></param>
        public Vec3VMember(Vec3VMember other, IStructure structure)
            : base(other, structure)
        {
        }

        /// <summary>
        /// XML constructor; from a member definition.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="structure"></param>
        public Vec3VMember(XmlReader reader, IStructure structure)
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
            // Depends on Type, which is set through the base class. The only effect here is to
            // expose whether that setting marks this field as a colour.
            get
            {
                // True only when Type is VectorType.Colour; every other vector type reports false.
                return Type == VectorType.Colour;
            }
        }

        /// <summary>
        /// Vector type name.
        /// </summary>
        public override String TypeName
        {
            // Name for this field kind. Vector3Member shares the Dimension of 3 but has a
            // different name.
            get { return "Vec3V"; }
        }
        
        /// <summary>
        /// Vector dimensions.
        /// </summary>
        public override int Dimension
        {
            // Used as the required component count and as the loop bound when parsing text, so the
            // string overload needs exactly three entries.
            get { return 3; }
        }

        #endregion // Properties

        #region Methods

        /// <summary>
        /// Self-clone.
        /// </summary>
        /// <returns></returns>
        public Vec3VMember Clone()
        {
            // Builds a copy through the copy constructor under the same Structure, so the copy
            // sits in this member's parent structure.
            return (new Vec3VMember(this, Structure));
        }

        /// <summary>
        /// Create a tunable based on this member definition.
        /// </summary>
        /// <param name="parent"></param>
        /// <returns></returns>
        public override ITunable CreateTunable(ITunableParent parent)
        {
            // No components are given on this path, so initial values are whatever the
            // Vec3VTunable constructor chooses.
            return (new Tunables.Vec3VTunable(this, parent));
        }

        /// <summary>
        /// Create a new tunable from string components; a friendlier method to Disk/XML state.
        /// </summary>
        /// <param name="components"></param>
        /// <param name="parent"></param>
        /// <returns></returns>
        public override ITunable CreateTunable(List<String> components, ITunableParent parent)
        {
            // Checks the length first. Two or four strings, or an empty list, throw with 3 and the
            // received count in the message; a null list fails when Count is read.
            if (components.Count != this.Dimension)
            {
                String format = Resources.StringTable.VectorComponentCountError;
                throw new InvalidOperationException(format.FormatInvariant(this.Dimension, components.Count.ToString()));
            }

            // Holds the parsed components in the same order as the input list.
            float[] values = new float[this.Dimension];
            for (int n = 0; n < this.Dimension; ++n)
            {
                // Any component that fails conversion throws at once, and no Vec3VTunable is
                // created for that call.
                TryResult<float> result = Dictionary.TryTo<float>(components[n], 0.0f);
                if (!result.Success)
                {
                    String format = Resources.StringTable.VectorParseError;
                    throw new InvalidOperationException(format.FormatInvariant(this.Dimension, components[n]));
                }
                // Stored only on success. If "0", "0.5" and "1" all convert, the array becomes
                // {0f, 0.5f, 1f}.
                values[n] = result.Value;
            }

            return new Vec3VTunable(this, parent, values);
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
            // The Vec3VTunable constructor reads the value from XML and handles any logging.
            return new Tunables.Vec3VTunable(reader, this, parent, log);
        }

        /// <summary>
        /// Deep-clone; for use in tunable array addition causing automatic
        /// ChildOfArray bubbling.
        /// </summary>
        /// <returns></returns>
        public override Object DeepClone()
        {
            // Wraps Clone and returns it typed as Object, so callers must cast back to
            // Vec3VMember.
            return (this.Clone());
        }

        #endregion // Methods

        #region IEquatable<Vec3VMember> Interface
        
        /// <summary>
        /// Equality comparison.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(Vec3VMember other)
        {
            // Null gives false. Equals(IMember) also arrives here with null when the member is not
            // a Vec3VMember.
            if (null == other)
                return (false);

            // Compares references only, so a Clone or a member built with the same settings is
            // still unequal.
            return (Object.ReferenceEquals(other, this));
        }

        /// <summary>
        /// Equality comparison.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public override bool Equals(IMember other)
        {
            // Members of any other type become null through the as cast and therefore compare
            // unequal.
            return (this.Equals(other as Vec3VMember));
        }

        #endregion // IEquatable<Vec3VMember> Interface
        
    } // Vec3VMember
}
