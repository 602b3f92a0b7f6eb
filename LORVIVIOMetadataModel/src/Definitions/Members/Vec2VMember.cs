/*
 * Defines the two-component field named Vec2V, a member definition that builds Vec2VTunable values
 * for a parent rather than holding values itself. The three CreateTunable overloads each pass this
 * definition and the parent to a Vec2VTunable constructor: one with no values, one with a float
 * array parsed from text, and one with an XmlReader and log. Shared state such as Structure, and
 * whatever the copy and XML constructors fill in, lives in BaseVectorMember. Equality is by
 * identity, so a clone never equals its source.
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
    public class Vec2VMember : BaseVectorMember, IEquatable<Vec2VMember>
    {

        #region Constructor(s)

        /// <summary>
        /// Constructor; from a parent structure.
        /// </summary>
        /// <param name="structure"></param>
        public Vec2VMember(IStructure structure)
            : base(structure)
        {   
        }

        /// <summary>
        /// Copy Constructor.
        /// </summary>
        /// <param name="other">Another vector member to copy.</param>
        /// <param name="structure"></param>
        public Vec2VMember(Vec2VMember other, IStructure structure)
            : base(other, structure)
        {
        }

        /// <summary>
        /// XML constructor; from a member definition.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="structure"></param>
        public Vec2VMember(XmlReader reader, IStructure structure)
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
            // Fixed name for this field kind. Vector2Member also has a Dimension of 2 but returns
            // a different name, so the two kinds stay distinct.
            get { return "Vec2V"; }
        }
        
        /// <summary>
        /// Vector dimensions.
        /// </summary>
        public override int Dimension
        {
            // Drives both the count check and the parse loop in CreateTunable(List<String>, ...),
            // so exactly two components are accepted.
            get { return 2; }
        }

        #endregion // Properties

        #region Methods

        /// <summary>
        /// Self-clone.
        /// </summary>
        /// <returns></returns>
        public Vec2VMember Clone()
        {
            // Creates a new instance through the copy constructor and passes the same Structure,
            // so the copy belongs to the same parent structure as this member.
            return (new Vec2VMember(this, Structure));
        }

        /// <summary>
        /// Create a tunable based on this member definition.
        /// </summary>
        /// <param name="parent"></param>
        /// <returns></returns>
        public override ITunable CreateTunable(ITunableParent parent)
        {
            // Default-value path: no components are supplied, so the starting values come from the
            // Vec2VTunable constructor alone.
            return (new Tunables.Vec2VTunable(this, parent));
        }

        /// <summary>
        /// Create a new tunable from string components; a friendlier method to Disk/XML state.
        /// </summary>
        /// <param name="components"></param>
        /// <param name="parent"></param>
        /// <returns></returns>
        public override ITunable CreateTunable(List<String> components, ITunableParent parent)
        {
            // Rejects a list of the wrong length before any parsing. An empty list or one with
            // three entries throws, with 2 and the actual count formatted into the message. A null
            // list fails here when Count is read.
            if (components.Count != this.Dimension)
            {
                String format = Resources.StringTable.VectorComponentCountError;
                throw new InvalidOperationException(format.FormatInvariant(this.Dimension, components.Count.ToString()));
            }

            // One slot per component, filled in list order.
            float[] values = new float[this.Dimension];
            for (int n = 0; n < this.Dimension; ++n)
            {
                // If a component cannot be converted, the whole call is abandoned, so a tunable is
                // never built from partly parsed input.
                TryResult<float> result = Dictionary.TryTo<float>(components[n], 0.0f);
                if (!result.Success)
                {
                    String format = Resources.StringTable.VectorParseError;
                    throw new InvalidOperationException(format.FormatInvariant(this.Dimension, components[n]));
                }
                // Reached only after a successful conversion. For the list "1.5", "-2", if both
                // convert, the array ends as {1.5f, -2f}.
                values[n] = result.Value;
            }

            return new Vec2VTunable(this, parent, values);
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
            // Reading the value from XML, including any reporting to log, is done entirely by the
            // Vec2VTunable constructor.
            return new Tunables.Vec2VTunable(reader, this, parent, log);
        }

        /// <summary>
        /// Deep-clone; for use in tunable array addition causing automatic
        /// ChildOfArray bubbling.
        /// </summary>
        /// <returns></returns>
        public override Object DeepClone()
        {
            // Returns a Clone typed as Object, so a caller that needs a Vec2VMember must cast the
            // result.
            return (this.Clone());
        }

        #endregion // Methods

        #region IEquatable<Vec2VMember> Interface
        
        /// <summary>
        /// Equality comparison.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(Vec2VMember other)
        {
            // A null argument yields false. This includes a member of another type passed in
            // through Equals(IMember).
            if (null == other)
                return (false);

            // Compares identity only: two members with identical settings, or a member and its
            // Clone, compare unequal.
            return (Object.ReferenceEquals(other, this));
        }

        /// <summary>
        /// Equality comparison.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public override bool Equals(IMember other)
        {
            // The as cast turns any other member type into null, which the typed overload answers
            // with false.
            return (this.Equals(other as Vec2VMember));
        }

        #endregion // IEquatable<Vec2VMember> Interface
        
    } // Vec2VMember
}
