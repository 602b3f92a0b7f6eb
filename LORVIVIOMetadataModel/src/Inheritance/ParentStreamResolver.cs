/*
 * Turns a Parent value into an XmlReader for that file; returning null ends the inheritance chain.
 */
using System.Xml;

namespace LORVIVIO.Metadata.Model.Inheritance
{
    public abstract class ParentStreamResolver
    {
        #region Methods

        public abstract XmlReader ResolveString(string value);
        #endregion // Methods
    } // ParentStreamResolver
} // LORVIVIO.Metadata.Model.Inheritance
