/*
 * Keeps a structure member whose element type is not recognised, so it can be written back out the
 * way it was read. The reading constructor captures the element name, every attribute as parallel
 * name and value arrays, and the nested content as a string with the text between tags removed.
 * Serialise later replays those attributes and that content into an element the caller has already
 * opened. Cloning copies the arrays, so a clone's attribute lists are independent of the
 * original's. Equality is by reference only, so two members holding the same captured content are
 * equal only when they are the same object.
 */
using System;
using System.Linq.Expressions;
using System.Xml;
using LORVIVIO.Editor;

namespace LORVIVIO.Metadata.Model.Definitions.Members
{
    /// <summary>
    /// Holds information about a structure member that has yet to be loaded. Its actual type is
    /// defined by the version of the schemas being used. It can be one of a number of predefined
    /// definitions or can be defined by a structure.
    /// </summary>
    public class UnknownMember :
        MemberBase
    {
        #region Fields
        /// <summary>
        /// The private field used for the <see cref="XmlNodeName"/> property.
        /// </summary>
        private string _xmlName;

        /// <summary>
        /// The private field used for the unknown attribute names/values.
        /// </summary>
        private string[] _attributeNames;

        /// <summary>
        /// The private field used for the unknown attribute names/values.
        /// </summary>
        private string[] _attributeValues;

        /// <summary>
        /// A private field containing the inner xml of this unknown member.
        /// </summary>
        private string _innerXml;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="UnknownMember" /> class.
        /// </summary>
        /// <param name="structure">
        /// The structure that this anonymous member is immediately contained in
        /// (either a structure or a referenced enumeration).
        /// </param>
        public UnknownMember(IStructure structure)
            : base(structure)
        {
            // Empty arrays rather than null let Serialise and the cloning constructor loop over
            // attributes without a null check. The element name and inner xml stay null, so
            // nothing nested is written.
            _attributeNames = new string[0];
            _attributeValues = new string[0];
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UnknownMember" /> class through cloning.
        /// </summary>
        /// <param name="other">
        /// The unknown member to clone.
        /// </param>
        /// <param name="structure">
        /// The structure that this anonymous member is immediately contained in
        /// (either a structure or a referenced enumeration).
        /// </param>
        public UnknownMember(UnknownMember other, IStructure structure)
            : base(other, structure)
        {
            // Strings are immutable, so sharing the name and inner xml is enough. Only the arrays
            // are copied, which gives the clone its own attribute lists.
            _innerXml = other._innerXml;
            _xmlName = other._xmlName;
            // Array.Clone makes a new array holding the same string references. The as cast cannot
            // yield null here, because the source is always a string array.
            _attributeNames = other._attributeNames.Clone() as string[];
            _attributeValues = other._attributeValues.Clone() as string[];
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UnknownMember" /> class through reading
        /// the specified reader object.
        /// </summary>
        /// <param name="reader">
        /// The xml reader returned from the reload method which is to be used to read the rest of
        /// the member.
        /// </param>
        /// <param name="structure">
        /// The structure that this member is immediately contained in (either a structure or a
        /// referenced enumeration).
        /// </param>
        public UnknownMember(XmlReader reader, IStructure structure)
            : base(reader, structure)
        {
            // This is read after the base constructor has run, so the name is taken from whichever
            // node the reader is on at that point.
            _xmlName = reader.Name;
            if (reader.HasAttributes)
            {
                // Extract the other attributes.
                int attributeCount = reader.AttributeCount;
                // Both arrays are sized from AttributeCount, so index i pairs a name with its
                // value. For an element with x="1" y="2", the names become {x, y} and the values
                // {1, 2}.
                _attributeNames = new string[attributeCount];
                _attributeValues = new string[attributeCount];

                // MoveToFirstAttribute returns false when there are no attributes.
                // MoveToNextAttribute returns false after the last one, so i ends equal to the
                // attribute count.
                bool result = reader.MoveToFirstAttribute();
                int i = 0;
                while (result)
                {
                    _attributeNames[i] = reader.Name;
                    _attributeValues[i++] = reader.Value;
                    result = reader.MoveToNextAttribute();
                }
            }
            else
            {
                // This is the same empty-array state the plain constructor sets, so an element
                // with no attributes serialises none.
                _attributeNames = new string[0];
                _attributeValues = new string[0];
            }

            // The attribute walk left the reader on an attribute node. It must move back to the
            // element because IsEmptyElement and ReadInnerXml act on the element itself.
            reader.MoveToElement();
            // A self-closing element has no content. Skip moves the reader past it so the caller
            // continues at the next node, and _innerXml stays null.
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }

            // ReadInnerXml inside GetInnerXml also moves the reader past the element's end tag,
            // leaving it on whatever follows the element.
            _innerXml = this.GetInnerXml(reader);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the unique type name of the member this class represents.
        /// </summary>
        public override string TypeName
        {
            // Every unrecognised member reports this same fixed name. The real element name is
            // kept separately in XmlNodeName.
            get { return "Unknown"; }
        }

        /// <summary>
        /// Gets the node name of the xml node that this member is defined in.
        /// </summary>
        public string XmlNodeName
        {
            get { return _xmlName; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Clones this unknown member object.
        /// </summary>
        /// <returns>
        /// A deep clone of this <see cref="UnknownMember"/>.
        /// </returns>
        public UnknownMember Clone()
        {
            // Passing its own Structure places the copy in the same containing structure as the
            // original.
            return new UnknownMember(this, Structure);
        }

        /// <summary>
        /// Performs a clone that implements the generic <see cref="ICloneable"/> interface.
        /// </summary>
        /// <returns>
        /// A deep clone of this object.
        /// </returns>
        public override Object DeepClone()
        {
            return this.Clone();
        }

        /// <summary>
        /// Determines whether the specified <see cref="LORVIVIO.Metadata.Model.Definitions.Members.UnknownMember"/>
        /// is equal to this instance.
        /// </summary>
        /// <param name="other">
        /// The <see cref="LORVIVIO.Metadata.Model.Definitions.Members.UnknownMember"/> to compare with
        /// this instance.
        /// </param>
        /// <returns>
        /// true when the two instances are determined to be equal; otherwise false.
        /// </returns>
        public bool Equals(UnknownMember other)
        {
            // Null, and any object that is not this very instance, compare unequal, even a clone
            // with identical attributes and content.
            if (other == null)
            {
                return false;
            }

            return Object.ReferenceEquals(other, this);
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object"/> is equal to the current
        /// <see cref="LORVIVIO.Metadata.Model.Definitions.Members.UnknownMember"/>.
        /// </summary>
        /// <param name="other">
        /// The <see cref="System.Object"/> to compare with the current <see cref="LORVIVIO.Metadata.Model.Definitions.Members.UnknownMember"/>.
        /// </param>
        /// <returns>
        /// true when the two instances are determined to be equal; otherwise false.
        /// </returns>
        public override bool Equals(IMember other)
        {
            // The as cast turns a member of any other type into null, which the typed overload
            // treats as not equal.
            return this.Equals(other as UnknownMember);
        }

        /// <summary>
        /// Serialises the member to the specified xml writer.
        /// </summary>
        /// <param name="writer">
        /// The object to use when serialising the member.
        /// </param>
        public override void Serialise(XmlWriter writer)
        {
            if (writer == null)
            {
                // The parameter is passed as an expression rather than as a plain name string.
                throw new SmartArgumentNullException(() => writer);
            }

            // Attributes are written first because an XmlWriter accepts attributes only directly
            // after an element's start tag, before any content. The caller must already have
            // opened the element.
            for (int i = 0; i < _attributeValues.Length; i++)
            {
                writer.WriteAttributeString(_attributeNames[i], _attributeValues[i]);
            }

            // Null inner xml means the element gets attributes only. This happens for an element
            // that was self-closing when read, or one built with the plain constructor.
            if (_innerXml != null)
            {
                using (System.IO.StringReader stringReader = new System.IO.StringReader(_innerXml))
                {
                    // The stored text is parsed again with a fresh reader so WriteNode can copy
                    // its nodes into the output; it is read as a fragment, as it may hold several
                    // sibling elements or none. Passing false to WriteNode leaves out default
                    // attributes that a DTD would otherwise supply.
                    XmlReaderSettings settings = new XmlReaderSettings();
                    settings.ConformanceLevel = ConformanceLevel.Fragment;
                    using (XmlReader reader = XmlReader.Create(stringReader, settings))
                    {
                        writer.WriteNode(reader, false);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the inner xml of the current element the reader is pointed at. Includes the
        /// current elements nested xml.
        /// </summary>
        /// <param name="reader">
        /// The xml reader to use when reading.
        /// </param>
        /// <returns>
        /// The inner xml as a string.
        /// </returns>
        private string GetInnerXml(XmlReader reader)
        {
            // This reads everything between the start and end tags as one string and advances the
            // reader past the end tag.
            string innerXml = reader.ReadInnerXml();
            if (innerXml == null)
            {
                return null;
            }

            // Strip all white space text elements.
            bool isOutsideTag = true;
            // Characters are kept only from a '<' up to and including the next '>', and everything
            // between tags is dropped, including text that is not whitespace. For example, "<a>\n
            // <b/>\n</a>" becomes "<a><b/></a>".
            string newInnerXml = String.Empty;
            for (int i = 0; i < innerXml.Length; i++)
            {
                // The flag starts true, so any text before the first '<' is dropped. On a '<' the
                // flag turns false and copying starts with that character.
                if (isOutsideTag && innerXml[i] == '<')
                {
                    isOutsideTag = false;
                }

                // Add the current character.
                if (!isOutsideTag)
                {
                    newInnerXml += innerXml[i];
                }

                // We are in front of a xml tag or have got to the end of one. As white space isn't
                // seen as important in xml escaping of the white space isn't requried.
                if (!isOutsideTag && innerXml[i] == '>')
                {
                    // After a '>' has been copied, the flag returns to true, so the characters
                    // that follow are skipped until the next '<'.
                    isOutsideTag = true;
                    continue;
                }
            }

            // Content with no tags at all, such as plain text, gives an empty string here.
            return newInnerXml;
        }
        #endregion
    } // LORVIVIO.Metadata.Model.Definitions.Members.UnknownMember {Class}
} // LORVIVIO.Metadata.Model.Definitions.Members {Namespace}
