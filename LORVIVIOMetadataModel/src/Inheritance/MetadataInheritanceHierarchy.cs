/*
 * Reads a chain of tunable structures from XML, starting with the given reader and following each
 * structure's Parent string through a ParentStreamResolver to load the next file up.
 * CreateHierarchy recurses once per file and inserts each newly read structure at the front of
 * _layers, so the list runs from the topmost ancestor down to the first structure read. Each
 * parent is linked to the child that named it before its own parent is looked for. The chain ends
 * when no Parent value is found, when it is blank, when it was already followed, or when the
 * resolver returns null.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using LORVIVIO.Base.Logging;
using LORVIVIO.Editor;
using LORVIVIO.Editor.Model;
using LORVIVIO.Metadata.Model.Definitions;
using LORVIVIO.Metadata.Model.Tunables;

namespace LORVIVIO.Metadata.Model.Inheritance
{
    public class MetadataInheritanceHierarchy : ModelBase
    {
        #region Fields
        private ParentStreamResolver _resolver;
        /// <summary>
        /// The Parent values already followed, so that a chain that names a file again ends there.
        /// </summary>
        private HashSet<string> _parentValues = new HashSet<string>();
        /// <summary>
        /// Ordered root first; the structure read from the constructor's reader is always last.
        /// </summary>
        private ModelCollection<TunableStructure> _layers;
        private ReadOnlyModelCollection<TunableStructure> _readonlyLayers;
        #endregion // Fields

        #region Constructors

        public MetadataInheritanceHierarchy(XmlReader reader, ParentStreamResolver resolver, UndoEngine undoEngine, IDefinitionDictionary dictionary, ILog log)
        {
            #region Parameter Validation
            if (reader == null)
                throw new SmartArgumentNullException(() => reader);
            if (resolver == null)
                throw new SmartArgumentNullException(() => resolver);
            if (dictionary == null)
                throw new SmartArgumentNullException(() => dictionary);
            if (log == null)
                throw new SmartArgumentNullException(() => log);
            #endregion // Parameter Validation

            _layers = new ModelCollection<TunableStructure>();
            _readonlyLayers = new ReadOnlyModelCollection<TunableStructure>(_layers);
            _resolver = resolver;
            CreateHierarchy(reader, undoEngine, dictionary, log, null);
        }
        #endregion // Constructors

        #region Properties

        /// <summary>
        /// Returns all of the layers in the inheritance 
        /// </summary>
        public ReadOnlyModelCollection<TunableStructure> Layers
        {
            get { return _readonlyLayers; }
        }

        public TunableStructure Leaf
        {
            // The constructor always inserts at least one layer, so Count - 1 is valid once
            // construction succeeds.
            get { return _layers[_layers.Count - 1]; }
        }
        #endregion // Properties

        #region Methods

        private void CreateHierarchy(XmlReader reader, UndoEngine undoEngine, IDefinitionDictionary dictionary, ILog log, TunableStructure child)
        {
            TunableStructure structure = new TunableStructure(reader, undoEngine, dictionary, log);
            // For example, if A names B and B names C, the list ends up as [C, B, A].
            _layers.Insert(0, structure);

            StringTunable parentTunable = null;
            foreach (ITunable tunable in structure.Tunables)
            {
                // Only the first matching member that is a StringTunable is taken; a match that is
                // not a string is skipped and the search goes on.
                if (parentTunable == null && String.Equals(tunable.Member.MetadataName, "Parent", StringComparison.OrdinalIgnoreCase))
                {
                    StringTunable stringTunable = tunable as StringTunable;
                    if (stringTunable != null)
                    {
                        parentTunable = stringTunable;
                        break;
                    }
                }
            }

            if (child != null)
            {
                child.SetInheritanceParent(structure);
            }

            if (parentTunable != null && !string.IsNullOrWhiteSpace(parentTunable.Value) && _parentValues.Add(parentTunable.Value))
            {
                // The parent reader is disposed only after the rest of the chain above it has been
                // read.
                using (XmlReader parentReader = _resolver.ResolveString(parentTunable.Value))
                {
                    if (parentReader != null)
                    {
                        parentReader.MoveToContent();
                        CreateHierarchy(parentReader, undoEngine, dictionary, log, structure);
                    }
                }
            }
        }
        #endregion // Methods
    } // MetadataInheritanceHierarchy
} // LORVIVIO.Metadata.Model.Inheritance
