using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using LORVIVIO.Base;
using LORVIVIO.Base.Extensions;
using LORVIVIO.Base.Logging;
using LORVIVIO.Editor;
using LORVIVIO.Editor.Model;
using LORVIVIO.Metadata.Model.Definitions;
using LORVIVIO.Metadata.Model.Definitions.Members;
using LORVIVIO.Metadata.Model.Resources;

namespace LORVIVIO.Metadata.Model.Tunables
{
    /// <summary>
    /// A tunable is a structure.
    /// </summary>
    public class TunableStructure : ModelBase, ITunableParent
    {
        #region Fields
        /// <summary>
        /// The private field used for the <see cref="BasePath"/> property.
        /// </summary>
        private string _basePath;

        /// <summary>
        /// The inheritance parent for this tunable structure.
        /// </summary>
        private TunableStructure _inheritanceParent;

        /// <summary>
        /// The inheritance child for this tunable structure.
        /// </summary>
        private TunableStructure _inheritanceChild;

        /// <summary>
        /// A collection containing all of the members in the this structure.
        /// </summary>
        private ModelCollection<ITunable> _tunables;

        /// <summary>
        /// The private field used for the <see cref="Definition"/> property.
        /// </summary>
        private LORVIVIO.Metadata.Model.Definitions.IStructure _definition;

        /// <summary>
        /// The private field used for the <see cref="Tunables"/> property.
        /// </summary>
        private ReadOnlyModelCollection<ITunable> _readOnlyTunables;

        /// <summary>
        /// The private field for the <see cref="UndoEngine"/> property.
        /// </summary>
        private UndoEngine _undoEngine;
        #endregion

        #region Constructors
        /// <summary>
        /// Initialises a new instance of the <see cref="TunableStructure"/> class.
        /// </summary>
        /// <param name="definition">
        /// A hierarchical description of what structure is being constructed.
        /// </param>
        /// <param name="undoEngine">
        /// The undo engine that is undoing actions on this object.
        /// </param>
        public TunableStructure(
            LORVIVIO.Metadata.Model.Definitions.IStructure definition, UndoEngine undoEngine)
        {
            if (definition == null)
            {
                throw new SmartArgumentNullException(() => definition);
            }

            ValidationResult result = definition.Validate(true);
            IList<IValidationError> errors = result.GetErrorsIncludingChildren();
            if (errors.Count > 0)
            {
                string message = Resources.StringTable.InvalidPscStructureData;
                string file = String.Empty;
                string line = String.Empty;
                string column = String.Empty;
                if (errors[0].HasLocationInformation)
                {
                    file = errors[0].Location.FullPath;
                    line = errors[0].Location.Line.ToStringInvariant();
                    column = errors[0].Location.Column.ToStringInvariant();
                }

                throw new MetadataException(
                    message, definition.DataType, errors[0].Message, file, line, column);
            }

            _undoEngine = undoEngine;
            _definition = definition;
            _tunables = new ModelCollection<ITunable>(this);

            using (new SuspendUndoEngine(undoEngine, SuspendUndoEngineMode.Clear))
            {
                CreateTunables();
            }
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="TunableStructure"/> class.
        /// </summary>
        /// <param name="definition">
        /// A hierarchical description of what structure is being constructed.
        /// </param>
        /// <param name="undoEngine">
        /// The undo engine that is undoing actions on this object.
        /// </param>
        /// <param name="reader">
        /// The reader to read the tunable structure from.
        /// </param>
        /// <param name="log">
        /// A log object to log any issues with.
        /// </param>
        public TunableStructure(
            LORVIVIO.Metadata.Model.Definitions.IStructure definition, UndoEngine undoEngine, XmlReader reader, ILog log)
        {
            if (reader == null)
            {
                throw new SmartArgumentNullException(() => reader);
            }
            else if (definition == null)
            {
                throw new SmartArgumentNullException(() => definition);
            }
            else if (log == null)
            {
                throw new SmartArgumentNullException(() => log);
            }

            ValidationResult result = definition.Validate(true);
            IList<IValidationError> errors = result.GetErrorsIncludingChildren();
            if (errors.Count > 0)
            {
                string message = Resources.StringTable.InvalidPscStructureData;
                string file = String.Empty;
                string line = String.Empty;
                string column = String.Empty;
                if (errors[0].HasLocationInformation)
                {
                    file = errors[0].Location.FullPath;
                    line = errors[0].Location.Line.ToStringInvariant();
                    column = errors[0].Location.Column.ToStringInvariant();
                }

                throw new MetadataException(
                    message, definition.DataType, errors[0].Message, file, line, column);
            }

            // Check the attributes that define the type match the structure definition that
            // was passed in
            reader.ValidateStartPosition(definition.MetadataName);

            _undoEngine = undoEngine;
            _basePath = reader.BaseURI;
            _definition = definition;
            _tunables = new ModelCollection<ITunable>(this);

            using (new SuspendUndoEngine(undoEngine, SuspendUndoEngineMode.Clear))
            {
                CreateTunables(reader, log);
            }
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="TunableStructure"/> class.
        /// </summary>
        /// <param name="dictionary">
        /// A authoritative source for psc structure definitions and enumeration.
        /// </param>
        /// <param name="undoEngine">
        /// The undo engine that is undoing actions on this object.
        /// </param>
        /// <param name="reader">
        /// A reader to deserialise the data from.
        /// </param>
        /// <param name="log">
        /// A log object to log any issues with.
        /// </param>
        public TunableStructure(
            XmlReader reader, UndoEngine undoEngine, LORVIVIO.Metadata.Model.Definitions.IDefinitionDictionary dictionary, ILog log)
        {
            if (reader == null)
            {
                throw new SmartArgumentNullException(() => reader);
            }
            else if (dictionary == null)
            {
                throw new SmartArgumentNullException(() => dictionary);
            }
            else if (log == null)
            {
                throw new SmartArgumentNullException(() => log);
            }

            string dataType = reader.Name.Replace("__", "::");
            LORVIVIO.Metadata.Model.Definitions.IStructure definition = dictionary.GetStructure(dataType);
            if (definition == null)
            {
                string message = Resources.StringTable.UnresolvedRootMetadataType;
                throw new MetadataException(message, dataType);
            }

            ValidationResult result = definition.Validate(true);
            IList<IValidationError> errors = result.GetErrorsIncludingChildren();
            if (errors.Count > 0)
            {
                string message = Resources.StringTable.InvalidPscStructureData;
                string file = String.Empty;
                string line = String.Empty;
                string column = String.Empty;
                if (errors[0].HasLocationInformation)
                {
                    file = errors[0].Location.FullPath;
                    line = errors[0].Location.Line.ToStringInvariant();
                    column = errors[0].Location.Column.ToStringInvariant();
                }

                throw new MetadataException(
                    message, definition.DataType, errors[0].Message, file, line, column);
            }

            _undoEngine = undoEngine;
            _basePath = reader.BaseURI;
            _definition = definition;
            _tunables = new ModelCollection<ITunable>(this);

            using (new SuspendUndoEngine(undoEngine, SuspendUndoEngineMode.Clear))
            {
                CreateTunables(reader, log);
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the base path for the file that was loaded to create this tunable structure.
        /// </summary>
        public string BasePath
        {
            get { return _basePath; }
        }

        /// <summary>
        /// Gets the metadata structure definition hierarchical description of what this
        /// structure is.
        /// </summary>
        public LORVIVIO.Metadata.Model.Definitions.IStructure Definition
        {
            get { return _definition; }
        }

        /// <summary>
        /// Gets the depth of this tunables inheritance hierarchy. The value of this
        /// property is affected by other tunable structures up and down in the inheritance
        /// hierarchy.
        /// </summary>
        public int InheritanceHierarchyDepth
        {
            get
            {
                int upwardsDepth = InheritanceLevel;
                int downwardDepth = 0;
                for (var child = _inheritanceChild; child != null; child = child._inheritanceChild)
                {
                    downwardDepth++;
                }

                return upwardsDepth + downwardDepth + 1;
            }
        }

        /// <summary>
        /// Gets a value indicating at what inheritance level this tunable is from the
        /// instances assigned to items.
        /// </summary>
        public int InheritanceLevel
        {
            get
            {
                if (_inheritanceParent == null)
                {
                    return 0;
                }

                return _inheritanceParent.InheritanceLevel + 1;
            }
        }

        /// <summary>
        /// Gets the read-only collection of members for this tunable structure.
        /// </summary>
        public ReadOnlyModelCollection<ITunable> Tunables
        {
            get
            {
                if (_readOnlyTunables == null)
                {
                    _readOnlyTunables = _tunables.ToReadOnly();
                }

                return _readOnlyTunables;
            }
        }

        /// <summary>
        /// Gets the tunable structure that directly owns this tunable.
        /// </summary>
        TunableStructure ITunableParent.TunableStructure
        {
            get { return this; }
        }

        /// <summary>
        /// Gets the undo engine associated with this model.  The 
        /// undo engine provided allows this class to undo actions done by itself or a child.
        /// </summary>
        public override UndoEngine UndoEngine
        {
            get { return _undoEngine; }
        }
        #endregion

        #region Indexer
        /// <summary>
        /// Gets the tunable with the specified index.
        /// </summary>
        /// <param name="index">
        /// The zero based index of the tunable to get.
        /// </param>
        /// <returns>
        /// The tunable at the specified index.
        /// </returns>
        public ITunable this[int index]
        {
            get { return _tunables[index]; }
        }

        /// <summary>
        /// Gets the tunable with the specified name.
        /// </summary>
        /// <param name="metadataName">
        /// The name of the member to return.
        /// </param>
        /// <returns>
        /// The tunable with the specified member name or null if this structure doesn't
        /// contain a member with such a name; ignoring case.
        /// </returns>
        public ITunable this[string metadataName]
        {
            get
            {
                StringComparison comparison = StringComparison.OrdinalIgnoreCase;
                foreach (ITunable tunable in _tunables)
                {
                    string name = tunable.Member.MetadataName;
                    if (string.Equals(name, metadataName, comparison))
                    {
                        return tunable;
                    }
                }

                return null;
            }
        }
        #endregion

        #region Static Methods
        /// <summary>
        /// Creates a new xml document for the structure with the specified data type with
        /// the specified contents in its root element.
        /// </summary>
        /// <param name="dataType">
        /// The data type for the structure the creation is for.
        /// </param>
        /// <param name="content">
        /// The content to put into the newly created document.
        /// </param>
        /// <returns>
        /// A new xml document created for the specified structure.
        /// </returns>
        public static System.Xml.Linq.XDocument CreateXDocument(string dataType, params object[] content)
        {
            string elementName = dataType.Replace("::", "__");
            return new System.Xml.Linq.XDocument(
                new object[] { new System.Xml.Linq.XElement(elementName, content) });
        }
        #endregion

        #region Methods
        /// <summary>
        /// Determines whether this structure is equal by value to another structure.
        /// </summary>
        /// <param name="other">
        /// The structure to determine equality with.
        /// </param>
        /// <returns>
        /// True if this structure is equal by value to other; otherwise false.
        /// </returns>
        public bool EqualByValue(TunableStructure other)
        {
            if (other == null)
            {
                return false;
            }

            if (this.Tunables.Count != other.Tunables.Count)
            {
                return false;
            }

            for (int i = 0; i < this.Tunables.Count; i++)
            {
                if (!this.Tunables[i].EqualByValue(other.Tunables[i]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Serialises the contents of this tunable structure to the given writer.
        /// </summary>
        /// <param name="writer">
        /// The writer to write the contents to.
        /// </param>
        /// <param name="serialiseDefaultTunables">
        /// A value indicating whether tunables that have default values should be serialised.
        /// They are usually not serialised to reduce the data size of the serialised object.
        /// </param>
        public void Serialise(XmlWriter writer, bool serialiseDefaultTunables)
        {
            foreach (ITunable value in _tunables)
            {
                if (!serialiseDefaultTunables && value.HasDefaultValue)
                {
                    continue;
                }

                writer.WriteStartElement(value.Member.MetadataName);
                value.Serialise(writer, serialiseDefaultTunables);
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Updates the <see cref="HasDefaultValue"/> property value.
        /// </summary>
        public void UpdateHasDefaultValue()
        {
            // Doesn't do anything for structures
        }

        /// <summary>
        /// Sets the inheritance parent for this tunable.  This method will also update the
        /// inheritance parent for all of the tunables contained within this structure.
        /// </summary>
        /// <param name="parent">
        /// The new inheritance parent for this tunable.
        /// </param>
        internal void SetInheritanceParent(TunableStructure parent)
        {
            if (Object.ReferenceEquals(parent, _inheritanceParent))
            {
                return;
            }
            else if (Object.ReferenceEquals(parent, this))
            {
                throw new NotSupportedException("Cannot set a tunable to parent itself.");
            }

            TunableStructure oldValue = _inheritanceParent;
            _inheritanceParent = parent;

            // Go through each of this instances tunables and set the parent for that instance
            // to the corresponding member in the new parent instance, or clear it
            if (parent != null)
            {
                foreach (ITunable parentTunable in parent.Tunables)
                {
                    IMember member = parentTunable.Member;
                    foreach (ITunable instanceTunable in this.Tunables)
                    {
                        if (Object.ReferenceEquals(member, instanceTunable.Member))
                        {
                            ((TunableBase)instanceTunable).SetInheritanceParent(parentTunable);
                            break;
                        }
                    }
                }
            }
            else
            {
                TunableChildren.ClearInheritanceParents(this.Tunables);
            }

            if (oldValue != null)
            {
                // If the value is currently the inheritance parent of another tunable we need
                // to clear the _inheritanceChild property inside the old value
                if (Object.ReferenceEquals(oldValue._inheritanceChild, this))
                {
                    oldValue._inheritanceChild = null;
                }

                PropertyChangedEventManager.RemoveHandler(
                    oldValue, OnInheritLevelChanged, "InheritanceLevel");
            }

            if (parent != null)
            {
                parent._inheritanceChild = this;
                PropertyChangedEventManager.AddHandler(
                    parent, OnInheritLevelChanged, "InheritanceLevel");
            }

            NotifyPropertyChanged("InheritanceLevel");
        }

        /// <summary>
        /// Creates the objects for the structure used by the current configuration.
        /// </summary>
        private void CreateTunables()
        {
            MemberInfo memberInformation = this.Definition.GetMemberInformation();
            ITunable[] tunables = new ITunable[memberInformation.Count];
            TunableFactory tunableFactory = new TunableFactory(this);

            foreach (MemberOrderInfo info in memberInformation.Values)
            {
                ITunable tunable = tunableFactory.Create(info.Member);
                if (tunable == null)
                {
                    throw new MetadataException(
                        "Unable to create a tunable for the member {0}.", info.Member.Name);
                }

                tunables[info.Position] = tunable;
            }

            _tunables.AddRange(tunables);
        }

        /// <summary>
        /// Creates the contents of this structure from the specified reader.
        /// </summary>
        /// <param name="reader">
        /// The reader to create the structure from.
        /// </param>
        /// <param name="log">
        /// The log object to output messages to.
        /// </param>
        private void CreateTunables(XmlReader reader, ILog log)
        {
            IXmlLineInfo xmlLineInfo = reader as IXmlLineInfo;
            string line = xmlLineInfo.LineNumber.ToStringInvariant();
            string pos = xmlLineInfo.LinePosition.ToStringInvariant();

            MemberInfo memberInformation = this.Definition.GetMemberInformation();
            ITunable[] tunables = new ITunable[memberInformation.Count];
            TunableFactory tunableFactory = new TunableFactory(this);

            reader.ReadStartElement();
            while (reader.MoveToElementOrComment())
            {
                if (reader.NodeType == XmlNodeType.Comment)
                {
                    reader.Skip();
                    continue;
                }

                string elementLine = xmlLineInfo.LineNumber.ToStringInvariant();
                string elementPos = xmlLineInfo.LinePosition.ToStringInvariant();
                MemberOrderInfo info;
                if (!memberInformation.TryGetValue(reader.Name, out info))
                {
                    string error = Resources.StringTable.StructAdditionalMemberFoundError;
                    log.Warning(error, reader.Name, elementLine, elementPos);
                    reader.Skip();
                    continue;
                }

                ITunable tunable = tunableFactory.Create(reader, info.Member, log);
                if (tunable == null)
                {
                    OnTunableCreationFailed(info, elementLine, elementPos);
                }

                tunables[info.Position] = tunable;
            }

            foreach (MemberOrderInfo info in memberInformation.Values)
            {
                int position = info.Position;
                if (tunables[position] == null)
                {
                    ITunable tunable = tunableFactory.Create(info.Member);
                    if (tunable == null)
                    {
                        OnTunableCreationFailed(info, line, pos);
                    }

                    tunables[position] = tunable;
                }
            }

            _tunables.AddRange(tunables);
        }

        /// <summary>
        /// Handles the <see cref="INotifyPropertyChanged.PropertyChanged"/> event.
        /// </summary>
        /// <param name="sender">
        /// The object that sent the event that this method is handling.
        /// </param>
        /// <param name="e">
        /// The data for the event that this method is handling.
        /// </param>
        private void OnInheritLevelChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("InheritanceLevel");
            NotifyPropertyChanged("ValueSourceInheritanceLevel");
        }

        /// <summary>
        /// Called when a tunable creation failed.
        /// </summary>
        /// <param name="info">
        /// A structure containing information about what member failed.
        /// </param>
        /// <param name="line">
        /// The line that the current position is at.
        /// </param>
        /// <param name="pos">
        /// The column in the line that the current postions is at.
        /// </param>
        private void OnTunableCreationFailed(
            MemberOrderInfo info, string line, string pos)
        {
            string type = info.Member.TypeName;
            UnknownMember unknownMember = info.Member as UnknownMember;
            if (unknownMember != null)
            {
                type = unknownMember.XmlNodeName;
            }

            string error = Resources.StringTable.StructUnknownMemberError;
            throw new MetadataException(
                error, info.Member.Name, type, Definition.ShortDataType, line, pos);
        }
        #endregion
    } // LORVIVIO.Metadata.Model.Tunables.TunableStructure {Class}
} // LORVIVIO.Metadata.Model.Tunables {Namespace}
