/*
 * Defines the two-component field named Vector2, a member definition used to create Vector2Tunable
 * values for a parent. The three CreateTunable overloads give this definition and the parent to a
 * Vector2Tunable constructor, with default values, with two floats parsed from text, or with an
 * XmlReader and log. All stored settings, including Structure, belong to BaseVectorMember and are
 * set by the base constructors. Members are equal only when they are the same object.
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
    public class Vector2Member : BaseVectorMember, IEquatable<Vector2Member>
    {

        #region Constructor(s)

        /// <summary>
        /// Constructor; from a parent structure.
        /// </summary>
        /// <param name="structure"></param>
        public Vector2Member(IStructure structure)
            : base(structure)
        {   
        }

        /// <summary>
        /// Copy Constructor.
        /// </summary>
        /// <param name="other">Another vector member to copy.</param>
        /// <param name="structure"></param>
        public Vector2Member(Vector2Member other, IStructure structure)
            : base(other, structure)
        {
        }

        /// <summary>
        /// XML constructor; from a member definition.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="structure"></param>
        public Vector2Member(XmlReader reader, IStructure structure)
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
            // Name for this field kind. It differs from Vec2VMember's name even though both have a
            // Dimension of 2.
            get { return "Vector2"; }
        }
        
        /// <summary>
        /// Vector dimensions.
        /// </summary>
        public override int Dimension
        {
            // Sets how many strings the text overload requires and how many it parses: exactly
            // two.
            get { return 2; }
        }

        #endregion // Properties

        #region Methods

        /// <summary>
        /// Self-clone.
        /// </summary>
        /// <returns></returns>
        public Vector2Member Clone()
        {
            // Creates a copy through the copy constructor, keeping the same Structure, so the copy
            // shares this member's parent structure.
            return (new Vector2Member(this, Structure));
        }

        /// <summary>
        /// Create a tunable based on this member definition.
        /// </summary>
        /// <param name="parent"></param>
        /// <returns></returns>
        public override ITunable CreateTunable(ITunableParent parent)
        {
            // No components are given on this path, so the Vector2Tunable constructor supplies the
            // initial value.
            return (new Tunables.Vector2Tunable(this, parent));
        }

        /// <summary>
        /// Create a new tunable from string components; a friendlier method to Disk/XML state.
        /// </summary>
        /// <param name="components"></param>
        /// <param name="parent"></param>
        /// <returns></returns>
        public override ITunable CreateTunable(List<String> components, ITunableParent parent)
        {
            // Validates the length before parsing. An empty list or three strings throw, with 2
            // and the received count in the message; a null list fails on Count.
            if (components.Count != this.Dimension)
            {
                String format = Resources.StringTable.VectorComponentCountError;
                throw new InvalidOperationException(format.FormatInvariant(this.Dimension, components.Count.ToString()));
            }

            // Receives the parsed components in list order.
            float[] values = new float[this.Dimension];
            for (int n = 0; n < this.Dimension; ++n)
            {
                // A failed conversion of any component throws immediately, so a tunable is never
                // returned for partial input.
                TryResult<float> result = Dictionary.TryTo<float>(components[n], 0.0f);
                if (!result.Success)
                {
                    String format = Resources.StringTable.VectorParseError;
                    throw new InvalidOperationException(format.FormatInvariant(this.Dimension, components[n]));
                }
                // Stored only on success. If "3" and "-0.25" both convert, the array ends as {3f,
                // -0.25f}.
                values[n] = result.Value;
            }

            return new Vector2Tunable(this, parent, values);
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
            // The Vector2Tunable constructor reads the XML and reports any problems through log.
            return new Tunables.Vector2Tunable(reader, this, parent, log);
        }

        /// <summary>
        /// Deep-clone; for use in tunable array addition causing automatic
        /// ChildOfArray bubbling.
        /// </summary>
        /// <returns></returns>
        public override Object DeepClone()
        {
            // Returns Clone typed as Object, so callers must cast to Vector2Member.
            return (this.Clone());
        }

        #endregion // Methods

        #region IEquatable<Vector2Member> Interface
        
        /// <summary>
        /// Equality comparison.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(Vector2Member other)
        {
            // A null argument yields false. Equals(IMember) also passes null here for other member
            // types.
            if (null == other)
                return (false);

            // Identity only: a member and its Clone, or two identically configured members, are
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
            // Any member that is not a Vector2Member becomes null through the as cast and compares
            // unequal.
            return (this.Equals(other as Vector2Member));
        }

        #endregion // IEquatable<Vector2Member> Interface
        
    } // Vector2Member
}
