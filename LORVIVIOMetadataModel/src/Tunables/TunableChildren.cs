using System;
using System.Collections.Generic;
using System.Xml;
using LORVIVIO.Base.Extensions;
using LORVIVIO.Base.Logging;
using LORVIVIO.Editor.Model;
using LORVIVIO.Metadata.Model.Definitions;
using LORVIVIO.Metadata.Model.Definitions.Members;
using LORVIVIO.Metadata.Model.Resources;

namespace LORVIVIO.Metadata.Model.Tunables
{
    /// <summary>
    /// The work that the tunables holding child tunables share: creating, reading, copying,
    /// writing, comparing, resetting and validating the children, and linking them to the
    /// children of an inheritance parent.
    /// </summary>
    internal static class TunableChildren
    {
        #region Methods
        /// <summary>
        /// Determines whether any of the children holds a value of its own.
        /// </summary>
        internal static bool AnyOwnValue(IEnumerable<ITunable> children)
        {
            foreach (ITunable child in children)
            {
                if (!child.HasDefaultValue)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Creates a deep copy of the tunable that belongs to the specified parent, through the
        /// tunable's copy constructor (its own type, <see cref="ITunableParent"/>); through its
        /// <see cref="ITunable.Clone"/> method when it has no such constructor.
        /// </summary>
        internal static ITunable Copy(ITunable source, ITunableParent parent)
        {
            Type type = source.GetType();
            System.Reflection.ConstructorInfo constructor =
                type.GetConstructor(new Type[] { type, typeof(ITunableParent) });
            if (constructor == null)
            {
                return source.Clone();
            }

            object[] arguments = new object[] { source, parent };
            return (ITunable)constructor.Invoke(System.Reflection.BindingFlags.DoNotWrapExceptions, null, arguments, null);
        }

        /// <summary>
        /// Creates deep copies of the tunables that belong to the specified parent, in order.
        /// </summary>
        internal static ITunable[] CopyAll(IList<ITunable> source, ITunableParent parent)
        {
            ITunable[] copies = new ITunable[source.Count];
            for (int i = 0; i < copies.Length; i++)
            {
                copies[i] = Copy(source[i], parent);
            }

            return copies;
        }

        /// <summary>
        /// Creates the tunables of the structure's members with their default values, in the
        /// members' order; none when there is no structure.
        /// </summary>
        internal static ITunable[] CreateDefault(IStructure structure, ITunableParent parent)
        {
            if (structure == null)
            {
                return new ITunable[0];
            }

            MemberInfo memberInformation = structure.GetMemberInformation();
            ITunable[] tunables = new ITunable[memberInformation.Count];
            TunableFactory tunableFactory = new TunableFactory(parent);
            foreach (MemberOrderInfo info in memberInformation.Values)
            {
                ITunable tunable = tunableFactory.Create(info.Member);
                tunables[info.Position] = CheckCreated(tunable, info, structure, "0", "0");
            }

            return tunables;
        }

        /// <summary>
        /// Determines whether the two lists of tunables have the same values, pairwise.
        /// </summary>
        internal static bool EqualByValue(IList<ITunable> tunables, IList<ITunable> others)
        {
            if (tunables.Count != others.Count)
            {
                return false;
            }

            for (int i = 0; i < tunables.Count; i++)
            {
                if (!tunables[i].EqualByValue(others[i]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Gets the current line number of the reader as text.
        /// </summary>
        internal static string LineNumber(XmlReader reader)
        {
            IXmlLineInfo lineInfo = reader as IXmlLineInfo;
            return lineInfo == null ? "0" : lineInfo.LineNumber.ToStringInvariant();
        }

        /// <summary>
        /// Gets the current line position of the reader as text.
        /// </summary>
        internal static string LinePosition(XmlReader reader)
        {
            IXmlLineInfo lineInfo = reader as IXmlLineInfo;
            return lineInfo == null ? "0" : lineInfo.LinePosition.ToStringInvariant();
        }

        /// <summary>
        /// Reads the tunables of the structure's members from the children of the element the
        /// reader stands on, in the members' order: elements that name no member are warned about
        /// and skipped, and members without an element take their default values. Leaves the
        /// reader past the element's end.
        /// </summary>
        internal static ITunable[] Read(XmlReader reader, IStructure structure, ITunableParent parent, ILog log)
        {
            if (structure == null)
            {
                reader.Skip();
                return new ITunable[0];
            }

            string line = LineNumber(reader);
            string pos = LinePosition(reader);
            MemberInfo memberInformation = structure.GetMemberInformation();
            ITunable[] tunables = new ITunable[memberInformation.Count];
            TunableFactory tunableFactory = new TunableFactory(parent);

            ReadChildElements(reader, delegate
            {
                string elementLine = LineNumber(reader);
                string elementPos = LinePosition(reader);
                MemberOrderInfo info;
                if (!memberInformation.TryGetValue(reader.Name, out info))
                {
                    string error = StringTable.StructAdditionalMemberFoundError;
                    log.Warning(error, reader.Name, elementLine, elementPos);
                    reader.Skip();
                    return;
                }

                ITunable tunable = tunableFactory.Create(reader, info.Member, log);
                tunables[info.Position] = CheckCreated(tunable, info, structure, elementLine, elementPos);
            });

            foreach (MemberOrderInfo info in memberInformation.Values)
            {
                if (tunables[info.Position] == null)
                {
                    ITunable tunable = tunableFactory.Create(info.Member);
                    tunables[info.Position] = CheckCreated(tunable, info, structure, line, pos);
                }
            }

            return tunables;
        }

        /// <summary>
        /// Calls the specified method once for each child element of the element the reader
        /// stands on, with the reader standing on the child element; the method must read the
        /// whole child element. Comments, text and whitespace are passed over, an empty element
        /// has no children, and the reader is left past the element's end.
        /// </summary>
        internal static void ReadChildElements(XmlReader reader, Action readChildElement)
        {
            reader.MoveToElement();
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            reader.ReadStartElement();
            while (reader.MoveToElementOrComment())
            {
                if (reader.NodeType == XmlNodeType.Comment)
                {
                    reader.Skip();
                    continue;
                }

                readChildElement();
            }

            if (reader.NodeType == XmlNodeType.EndElement)
            {
                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// Resets each of the children to its inherited or default value.
        /// </summary>
        internal static void ResetAll(IEnumerable<ITunable> children)
        {
            foreach (ITunable child in children)
            {
                child.ResetValueToDefault();
            }
        }

        /// <summary>
        /// Writes each child inside an element named after its member; children holding their
        /// default values are left out unless <paramref name="serialiseDefaultTunables"/> is set.
        /// </summary>
        internal static void Serialise(IEnumerable<ITunable> children, XmlWriter writer, bool serialiseDefaultTunables)
        {
            foreach (ITunable child in children)
            {
                if (!serialiseDefaultTunables && child.HasDefaultValue)
                {
                    continue;
                }

                writer.WriteStartElement(child.Member.MetadataName);
                child.Serialise(writer, serialiseDefaultTunables);
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Clears the inheritance parent of each child.
        /// </summary>
        internal static void ClearInheritanceParents(IEnumerable<ITunable> children)
        {
            foreach (ITunable child in children)
            {
                TunableBase tunable = child as TunableBase;
                if (tunable != null)
                {
                    tunable.SetInheritanceParent(null);
                }
            }
        }

        /// <summary>
        /// Sets the inheritance parent of each child to the inheritance parent's child of the
        /// same member.
        /// </summary>
        internal static void SetInheritanceParents(IEnumerable<ITunable> children, IEnumerable<ITunable> parentChildren)
        {
            foreach (ITunable parentChild in parentChildren)
            {
                foreach (ITunable child in children)
                {
                    TunableBase tunable = child as TunableBase;
                    if (tunable != null && Object.ReferenceEquals(parentChild.Member, child.Member))
                    {
                        tunable.SetInheritanceParent(parentChild);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Validates the children; their results become child results of the returned one when
        /// <paramref name="recursive"/> is set.
        /// </summary>
        internal static ValidationResult Validate(IEnumerable<ITunable> children, bool recursive)
        {
            ValidationResult result = new ValidationResult();
            if (recursive)
            {
                foreach (ITunable child in children)
                {
                    result.AddChildResults(child.Validate(true));
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the created tunable; throws when the member has none.
        /// </summary>
        private static ITunable CheckCreated(
            ITunable tunable, MemberOrderInfo info, IStructure structure, string line, string pos)
        {
            if (tunable != null)
            {
                return tunable;
            }

            string type = info.Member.TypeName;
            UnknownMember unknownMember = info.Member as UnknownMember;
            if (unknownMember != null)
            {
                type = unknownMember.XmlNodeName;
            }

            string error = StringTable.StructUnknownMemberError;
            throw new MetadataException(
                error, info.Member.Name, type, structure.ShortDataType, line, pos);
        }
        #endregion Methods
    } // LORVIVIO.Metadata.Model.Tunables.TunableChildren {Class}
} // LORVIVIO.Metadata.Model.Tunables {Namespace}
