namespace LORVIVIO.Metadata.Model.Definitions
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Xml;
    using System.Xml.Linq;
    using LORVIVIO.Base;
    using LORVIVIO.Base.Extensions;
    using LORVIVIO.Base.Logging;
    using LORVIVIO.Editor;
    using LORVIVIO.Editor.Model;
    using LORVIVIO.Metadata.Model.Converters;
    using LORVIVIO.Metadata.Model.Helpers;
    using LORVIVIO.Metadata.Model.Resources;

    /// <summary>
    /// Provides the concrete <see cref="IDefinitionDictionary"/> for the metadata model.
    /// </summary>
    public sealed class DefinitionDictionary : IDefinitionDictionary
    {
        #region Fields
        /// <summary>
        /// The name of the XML attribute that stores the name of the structure.
        /// </summary>
        private const string XmlConstNameAttr = "name";

        /// <summary>
        /// The name of the XML node that stores the const definition.
        /// </summary>
        private const string XmlConstNodeName = "const";

        /// <summary>
        /// The name of the XML attribute that stores the value of the const.
        /// </summary>
        private const string XmlConstValueAttr = "value";

        /// <summary>
        /// The name of the XML node that stores the enumeration definition.
        /// </summary>
        private const string XmlEnumerationNodeName = "enumdef";

        /// <summary>
        /// The name of the XML node that stores the struct definition.
        /// </summary>
        private const string XmlStructureNodeName = "structdef";

        /// <summary>
        /// The backing field for the <see cref="Constants"/> read-only collection.
        /// </summary>
        private ModelCollection<IConstant> _constants;

        #region Converter Type Values

        /// <summary>
        /// The converter used by this dictionary to handle operations involving numerical constants
        /// and enumeration values.
        /// </summary>
        private ConverterCollection _converters;

        /// <summary>
        /// A dictionary containing a lookup on all known enumerations in the collection identifiable
        /// by their data type name (without any leading colons).
        /// </summary>
        private Dictionary<string, IEnumeration> _enumerationLookup;

        #endregion Converter Type Values

        /// <summary>
        /// The private field used for the <see cref="Enumerations"/> property.
        /// </summary>
        private ModelCollection<IEnumeration> _enumerations;

        /// <summary>
        /// The private read-only collection used for the <see cref="Constants"/> property.
        /// </summary>
        private ReadOnlyModelCollection<IConstant> _readOnlyConstants;

        /// <summary>
        /// The private read-only collection used for the <see cref="Enumerations"/>
        /// property.
        /// </summary>
        private ReadOnlyModelCollection<IEnumeration> _readOnlyEnumerations;

        /// <summary>
        /// The private read-only collection used for the <see cref="Structures"/> property.
        /// </summary>
        private ReadOnlyModelCollection<IStructure> _readOnlyStructures;

        /// <summary>
        /// A dictionary containing a lookup on all known structures in the collection identifiable by
        /// their data type name (without any leading colons).
        /// </summary>
        private Dictionary<string, IStructure> _structureLookup;

        /// <summary>
        /// The private field used to store the structures inside this definition collection.
        /// </summary>
        private ModelCollection<IStructure> _structures;
        #endregion Fields

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="DefinitionDictionary"/> class.
        /// </summary>
        public DefinitionDictionary()
        {
            _structureLookup = new Dictionary<string, IStructure>();
            _enumerationLookup = new Dictionary<string, IEnumeration>();
            _structures = new ModelCollection<IStructure>();
            _enumerations = new ModelCollection<IEnumeration>();
            _constants = new ModelCollection<IConstant>();
            _converters = new ConverterCollection();

            _readOnlyEnumerations = _enumerations.ToReadOnly();
            _readOnlyStructures = _structures.ToReadOnly();
            _readOnlyConstants = _constants.ToReadOnly();
        }
        #endregion Constructors

        #region Properties
        /// <summary>
        /// Gets the constants associated with this definition dictionary.
        /// </summary>
        public ReadOnlyModelCollection<IConstant> Constants
        {
            get { return _readOnlyConstants; }
        }

        /// <summary>
        /// Gets a read-only collection containing all the enumerations stored inside this collection.
        /// </summary>
        public ReadOnlyModelCollection<IEnumeration> Enumerations
        {
            get { return _readOnlyEnumerations; }
        }

        /// <summary>
        /// Gets a read-only collection containing all the structures stored inside this collection.
        /// </summary>
        public ReadOnlyModelCollection<IStructure> Structures
        {
            get { return _readOnlyStructures; }
        }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Clears out all the contents of this definition dictionary.
        /// </summary>
        public void Clear()
        {
            _structures.Clear();
            _enumerations.Clear();
            _constants.Clear();
            _structureLookup.Clear();
            _enumerationLookup.Clear();

            // Clear the constants out of the converters
            _converters.Constants.Clear();
        }

        /// <summary>
        /// Determines whether the definitions in the dictionary contain a definition for a constant
        /// with the specified name.
        /// </summary>
        /// <param name="name">
        /// The name to search for.
        /// </param>
        /// <returns>
        /// True if the dictionary contains a definition for a constant with the specified name; otherwise,
        /// false.
        /// </returns>
        public bool ContainsConstant(string name)
        {
            if (_constants.Any(item => String.Equals(name, item.Name)))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Determines whether the definitions in the dictionary contain a definition for an enumeration
        /// type with the specified name.
        /// </summary>
        /// <param name="type">
        /// The data type name of the enumeration to search for.
        /// </param>
        /// <returns>
        /// True if the dictionary contains a definition for an enumeration type with the specified name;
        /// otherwise, false.
        /// </returns>
        public bool ContainsEnumeration(string type)
        {
            if (_enumerations.Any(item => item.IsReferencedBy(type)))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Determines whether the definitions in the dictionary contain a definition for a complex
        /// structure type with the specified name.
        /// </summary>
        /// <param name="name">
        /// The name of the structure structure to search for.
        /// </param>
        /// <returns>
        /// True if the dictionary contains a definition for a complex structure type with the specified
        /// name; otherwise, false.
        /// </returns>
        public bool ContainsStructure(string name)
        {
            if (_structures.Any(item => item.IsReferencedBy(name)))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Creates a constant and adds it to this definition dictionary.
        /// </summary>
        /// <param name="name">
        /// The name to give to the constant.
        /// </param>
        /// <param name="value">
        /// The value to give to the constant.
        /// </param>
        /// <returns>
        /// The constant that has been created.
        /// </returns>
        public IConstant CreateAndAddConstant(string name, string value)
        {
            IConstant constant = new Constant(name, value, this);
            _constants.Add(constant);

            // Added the constant to the converters
            _converters.Constants.Add(name, value, NumericalConstantType.Double);

            return constant;
        }

        /// <summary>
        /// Creates a enumeration type with the specified name and adds it to this definition dictionary.
        /// </summary>
        /// <param name="dataType">
        /// The data type name to give to the enumeration.
        /// </param>
        /// <returns>
        /// The enumeration that has been created.
        /// </returns>
        public IEnumeration CreateAndAddEnumeration(string dataType)
        {
            IEnumeration enumeration = new Enumeration(dataType, this);
            _enumerations.Add(enumeration);
            _enumerationLookup.TryAdd(enumeration.DataType, enumeration);
            return enumeration;
        }

        /// <summary>
        /// Creates a structure type with the specified name and adds it to this definition dictionary.
        /// </summary>
        /// <param name="dataType">
        /// The data type name to give to the structure.
        /// </param>
        /// <returns>
        /// The structure that has been created.
        /// </returns>
        public IStructure CreateAndAddStructure(string dataType)
        {
            IStructure structure = new Structure(dataType, this);
            _structures.Add(structure);
            _structureLookup.TryAdd(structure.DataType, structure);
            return structure;
        }

        /// <summary>
        /// Gets the first constant with the specified name.
        /// </summary>
        /// <param name="name">
        /// The name of the constant we should be looking for.
        /// </param>
        /// <returns>
        /// The first constant whose name matches the specified name; otherwise, null.
        /// </returns>
        public IConstant GetConstant(string name)
        {
            foreach (IConstant constant in _constants)
            {
                if (String.Equals(name, constant.Name))
                {
                    return constant;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the first constant with the specified name.
        /// </summary>
        /// <param name="name">
        /// The name of the constant we should be looking for.
        /// </param>
        /// <param name="constant">
        /// When this method completes, contains the first constant whose name matches the specified
        /// name; otherwise, null.
        /// </param>
        /// <returns>
        /// True if the constant is found; otherwise, false.
        /// </returns>
        public bool GetConstant(string name, out IConstant constant)
        {
            foreach (IConstant c in _constants)
            {
                if (String.Equals(name, c.Name))
                {
                    constant = c;
                    return true;
                }
            }

            constant = null;
            return false;
        }

        /// <summary>
        /// Gets all the constants associated with a local file.
        /// </summary>
        /// <param name="fullPath">
        /// The full path to the local file.
        /// </param>
        /// <returns>
        /// A read only collection containing the constants stored in the local file.
        /// </returns>
        public IReadOnlyList<IConstant> GetConstantsFromFile(string fullPath)
        {
            lock (_constants)
            {
                List<IConstant> results = new List<IConstant>();
                foreach (IConstant constant in _constants)
                {
                    if (String.Equals(constant.Filename, fullPath))
                    {
                        results.Add(constant);
                    }
                }

                return results;
            }
        }

        /// <summary>
        /// Gets the first enumeration with the specified data type name.
        /// </summary>
        /// <param name="type">
        /// The data type to check against each enumeration in this definition collection.
        /// </param>
        /// <returns>
        /// The first enumeration whose type matches the specified type; otherwise, null.
        /// </returns>
        public IEnumeration GetEnumeration(string type)
        {
            string cleanedName = type.TrimStart(new char[] { ':' });
            IEnumeration enumeration = null;
            if (_enumerationLookup.TryGetValue(cleanedName, out enumeration))
            {
                return enumeration;
            }

            return null;
        }

        /// <summary>
        /// Gets the first enumeration with the specified data type name.
        /// </summary>
        /// <param name="type">
        /// The data type to check against each enumeration in this definition collection.
        /// </param>
        /// <param name="enumeration">
        /// When this method completes, contains the first enumeration whose type matches the specified
        /// type; otherwise, null.
        /// </param>
        /// <returns>
        /// True if the enumeration is found; otherwise, false.
        /// </returns>
        public bool GetEnumeration(string type, out IEnumeration enumeration)
        {
            string cleanedName = type.TrimStart(new char[] { ':' });
            if (_enumerationLookup.TryGetValue(cleanedName, out enumeration))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets all the enumerations associated with a local file.
        /// </summary>
        /// <param name="fullPath">
        /// The full path to the local file.
        /// </param>
        /// <returns>
        /// A read only collection containing the enumerations stored in the local file.
        /// </returns>
        public IReadOnlyList<IEnumeration> GetEnumerationsFromFile(string fullPath)
        {
            lock (_enumerations)
            {
                List<IEnumeration> results = new List<IEnumeration>();
                foreach (IEnumeration enumeration in _enumerations)
                {
                    if (String.Equals(enumeration.Filename, fullPath))
                    {
                        results.Add(enumeration);
                    }
                }

                return results;
            }
        }

        /// <summary>
        /// Gets all the enumerations associated with the specified scope.
        /// </summary>
        /// <param name="scope">
        /// The scope to search for.
        /// </param>
        /// <returns>
        /// A read only collection containing the enumerations stored in the specified scope.
        /// </returns>
        public IReadOnlyList<IEnumeration> GetEnumerationsFromScope(string scope)
        {
            List<IEnumeration> enumerations = new List<IEnumeration>();
            if (String.IsNullOrWhiteSpace(scope))
            {
                scope = String.Empty;
            }

            lock (_enumerations)
            {
                foreach (IEnumeration enumeration in _enumerations)
                {
                    if (String.Equals(enumeration.Scope, scope))
                    {
                        enumerations.Add(enumeration);
                    }
                }
            }

            return enumerations;
        }

        /// <summary>
        /// Gets a collection containing the distinct namespaces that this definition collection uses
        /// for its enumerations and structures.
        /// </summary>
        /// <returns>
        /// A collection containing the namespaces that this definition collection uses.
        /// </returns>
        public IReadOnlyList<string> GetNamespaces()
        {
            HashSet<string> namespaces = new HashSet<string>();

            // Add the namespaces from the structures
            lock (_structures)
            {
                foreach (IStructure structure in _structures)
                {
                    string structScope = structure.Scope;
                    if (!String.IsNullOrWhiteSpace(structScope))
                    {
                        namespaces.Add(structScope);
                    }
                }
            }

            // Add the namespaces from the enumerations
            lock (_enumerations)
            {
                foreach (IEnumeration enumeration in _enumerations)
                {
                    string enumScope = enumeration.Scope;
                    if (!String.IsNullOrWhiteSpace(enumScope))
                    {
                        namespaces.Add(enumScope);
                    }
                }
            }

            return new List<string>(namespaces);
        }

        /// <summary>
        /// Gets the first structure with the specified data type.
        /// </summary>
        /// <param name="name">
        /// The name of the structure we should be looking for.
        /// </param>
        /// <returns>
        /// The first structure whose name matches the specified name; otherwise, null.
        /// </returns>
        public IStructure GetStructure(string name)
        {
            string cleanedName = name.TrimStart(new char[] { ':' });
            IStructure structure = null;
            if (_structureLookup.TryGetValue(cleanedName, out structure))
            {
                return structure;
            }

            return null;
        }

        /// <summary>
        /// Gets the first structure with the specified data type.
        /// </summary>
        /// <param name="name">
        /// The name of the structure we should be looking for.
        /// </param>
        /// <param name="structure">
        /// When this method completes, contains the first structure whose name matches the specified
        /// name; otherwise, null.
        /// </param>
        /// <returns>
        /// True if the structure is found; otherwise, false.
        /// </returns>
        public bool GetStructure(string name, out IStructure structure)
        {
            string cleanedName = name.TrimStart(new char[] { ':' });
            if (_structureLookup.TryGetValue(cleanedName, out structure))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets all the structures associated with a local file.
        /// </summary>
        /// <param name="fullPath">
        /// The full path to the local file.
        /// </param>
        /// <returns>
        /// A read only collection containing the structures stored in the local file.
        /// </returns>
        public IReadOnlyList<IStructure> GetStructuresFromFile(string fullPath)
        {
            lock (_structures)
            {
                List<IStructure> results = new List<IStructure>();
                foreach (IStructure structure in _structures)
                {
                    if (String.Equals(structure.Filename, fullPath))
                    {
                        results.Add(structure);
                    }
                }

                return results;
            }
        }

        /// <summary>
        /// Gets all the structures associated with the specified scope.
        /// </summary>
        /// <param name="scope">
        /// The scope to search for.
        /// </param>
        /// <returns>
        /// A read only collection containing the structures stored in the specified scope.
        /// </returns>
        public IReadOnlyList<IStructure> GetStructuresFromScope(string scope)
        {
            List<IStructure> structures = new List<IStructure>();
            if (String.IsNullOrWhiteSpace(scope))
            {
                scope = String.Empty;
            }

            lock (_structures)
            {
                foreach (IStructure structure in _structures)
                {
                    if (String.Equals(structure.Scope, scope))
                    {
                        structures.Add(structure);
                    }
                }
            }

            return structures;
        }

        /// <summary>
        /// Checks to see if the specified structure is available for instancing. This is only true
        /// if the specified structure is unique to this collection.
        /// </summary>
        /// <param name="structure">
        /// The structure to test.
        /// </param>
        /// <param name="log">
        /// The log to write warnings to.
        /// </param>
        /// <returns>
        /// True if the structure is valid for instancing; otherwise, false.
        /// </returns>
        public bool IsStructureValidForInstancing(IStructure structure, ILog log)
        {
            if (structure == null)
            {
                return false;
            }

            int numOfMatches = 0;
            foreach (IStructure struc in _structures)
            {
                if (String.Equals(struc.Name, structure.Name))
                {
                    numOfMatches++;
                    if (numOfMatches > 1)
                    {
                        return false;
                    }
                }
            }

            if (numOfMatches == 0)
            {
                return false;
            }

            return structure.IsValidForInstancing(log);
        }

        /// <summary>
        /// Checks to see if the structure with the specified type is available for instancing. This is
        /// only true if the specified structure is unique to this collection.
        /// </summary>
        /// <param name="structureType">
        /// The type to test.
        /// </param>
        /// <param name="log">
        /// The log to write warnings to.
        /// </param>
        /// <returns>
        /// True if the structure is valid for instancing; otherwise, false.
        /// </returns>
        public bool IsStructureValidForInstancing(string structureType, ILog log)
        {
            foreach (IStructure structure in _structures)
            {
                if (String.Equals(structure.Name, structureType))
                {
                    return IsStructureValidForInstancing(structure, log);
                }
            }

            return false;
        }

        /// <summary>
        /// Loads the definitions from the specified file synchronously.
        /// </summary>
        /// <param name="filename">
        /// The filename of the file to create the definitions from.
        /// </param>
        public void LoadFile(string filename)
        {
            try
            {
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.IgnoreComments = false;

                using (XmlReader reader = XmlReader.Create(filename, settings))
                {
                    while (reader.MoveToContent() == XmlNodeType.Element)
                    {
                        if (String.Equals(reader.Name, "ParserSchema"))
                        {
                            CreateDefinitions(reader);
                        }
                        else
                        {
                            reader.Skip();
                        }
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Loads the definitions from the specified file asynchronously.
        /// </summary>
        /// <param name="filename">
        /// The filename of the file to create the definitions from.
        /// </param>
        /// <returns>
        /// The task object representing the asynchronous operation.
        /// </returns>
        public Task LoadFileAsync(string filename)
        {
            return Task.Factory.StartNew(() => LoadFile(filename));
        }

        /// <summary>
        /// Removes the specified constant model from this definition collection.
        /// </summary>
        /// <param name="constant">
        /// The constant definition that should be removed.
        /// </param>
        public void RemoveConstant(IConstant constant)
        {
            _constants.Remove(constant);
            _converters.Constants.Remove(constant.Name, NumericalConstantType.Double);
        }

        /// <summary>
        /// Removes the specified enumeration model from this definition collection.
        /// </summary>
        /// <param name="enumeration">
        /// The enumeration definition that should be removed.
        /// </param>
        public void RemoveEnumeration(IEnumeration enumeration)
        {
            _enumerations.Remove(enumeration);
            _enumerationLookup.Remove(enumeration.DataType);

            string memberBase = enumeration.DataType;
            string numMembers = memberBase + "_NUM_ENUMS";
            string maxValue = memberBase + "_MAX_VALUE";
            string minValue = memberBase + "_MIN_VALUE";
            _converters.Constants.Remove(numMembers, NumericalConstantType.Double);
            _converters.Constants.Remove(maxValue, NumericalConstantType.Double);
            _converters.Constants.Remove(minValue, NumericalConstantType.Double);
        }

        /// <summary>
        /// Removes the specified structure model from this definition collection.
        /// </summary>
        /// <param name="structure">
        /// The structure definition that should be removed.
        /// </param>
        public void RemoveStructure(IStructure structure)
        {
            _structures.Remove(structure);
            _structureLookup.Remove(structure.DataType);
        }

        /// <summary>
        /// Converters the specified string into a different type.
        /// </summary>
        /// <typeparam name="T">
        /// The type to convert the string into.
        /// </typeparam>
        /// <param name="s">
        /// The string to convert.
        /// </param>
        /// <param name="fallback">
        /// The value to use if conversion fails.
        /// </param>
        /// <returns>
        /// The converted string.
        /// </returns>
        public T To<T>(string s, T fallback)
        {
            return s.To<T>(fallback, _converters);
        }

        /// <summary>
        /// Converters the specified string into an array of the specified type using the specified
        /// dictionary.
        /// </summary>
        /// <typeparam name="T">
        /// The type to convert the string into.
        /// </typeparam>
        /// <param name="s">
        /// The string to convert.
        /// </param>
        /// <param name="count">
        /// The size of the array to output.
        /// </param>
        /// <param name="fallback">
        /// The value to use if conversion fails.
        /// </param>
        /// <returns>
        /// The converted string.
        /// </returns>
        public T[] To<T>(string s, int count, T fallback)
        {
            return s.To<T>(count, fallback, _converters);
        }

        /// <summary>
        /// Gets the attempted converted value of this string.
        /// </summary>
        /// <typeparam name="T">
        /// The type to convert the string to.
        /// </typeparam>
        /// <param name="s">
        /// The string to convert.
        /// </param>
        /// <param name="fallback">
        /// The value to use if conversion fails.
        /// </param>
        /// <returns>
        /// The value of this string.
        /// </returns>
        public TryResult<T> TryTo<T>(string s, T fallback)
        {
            return s.TryTo<T>(fallback, _converters);
        }

        /// <summary>
        /// Gets the attempted converted value of this string.
        /// </summary>
        /// <typeparam name="T">
        /// The type to convert the string to.
        /// </typeparam>
        /// <param name="s">
        /// The string to convert.
        /// </param>
        /// <param name="count">
        /// The size of the array to return.
        /// </param>
        /// <param name="fallback">
        /// The value to use if conversion fails.
        /// </param>
        /// <returns>
        /// The value of this string.
        /// </returns>
        public TryResult<T[]> TryTo<T>(string s, int count, T fallback)
        {
            return s.TryTo<T>(count, fallback, _converters);
        }

        /// <summary>
        /// Validates this model, making the model as valid or invalid.
        /// </summary>
        /// <param name="recursive">
        /// A value indicating whether to recusively call validate on child models.
        /// </param>
        /// <returns>
        /// The validation result for the current validation operation.
        /// </returns>
        public ValidationResult Validate(bool recursive)
        {
            ValidationResult results = new ValidationResult();

            HashSet<string> structContainer = new HashSet<string>();
            foreach (IStructure structure in _structures)
            {
                if (structure == null)
                {
                    continue;
                }

                string dataType = structure.DataType;
                if (dataType == null)
                {
                    continue;
                }

                if (!structContainer.Contains(dataType))
                {
                    structContainer.Add(dataType);
                    continue;
                }

                string location = structure.Namespace;
                if (String.IsNullOrWhiteSpace(location))
                {
                    location = StringTable.GlobalNamespace;
                }

                string error = StringTable.DuplicateStructureError;
                error = error.FormatCurrent(location, structure.ShortDataType);
                results.AddError(error, structure.Location);
            }

            HashSet<string> enumContainer = new HashSet<string>();
            foreach (IEnumeration enumeration in _enumerations)
            {
                if (enumeration == null)
                {
                    continue;
                }

                string dataType = enumeration.DataType;
                if (dataType == null)
                {
                    continue;
                }

                if (!enumContainer.Contains(dataType))
                {
                    enumContainer.Add(dataType);
                    continue;
                }

                string location = enumeration.Namespace;
                if (String.IsNullOrWhiteSpace(location))
                {
                    location = StringTable.GlobalNamespace;
                }

                string error = StringTable.DuplicateEnumerationError;
                error = error.FormatCurrent(location, enumeration.ShortDataType);
                results.AddError(error, enumeration.Location);
            }

            HashSet<string> constContainer = new HashSet<string>();
            foreach (IConstant constant in _constants)
            {
                if (constant == null)
                {
                    continue;
                }

                string name = constant.Name;
                if (name == null)
                {
                    continue;
                }

                if (!constContainer.Contains(name))
                {
                    constContainer.Add(name);
                    continue;
                }

                string error = StringTable.DuplicateConstantError;
                error = error.FormatCurrent(name);
                results.AddError(error, constant.Location);
            }

            if (recursive)
            {
                foreach (IStructure structure in _structures)
                {
                    results.AddChildResults(structure.Validate(true));
                }

                foreach (IEnumeration enumeration in _enumerations)
                {
                    results.AddChildResults(enumeration.Validate(true));
                }

                foreach (IConstant constant in _constants)
                {
                    results.AddChildResults(constant.Validate(true));
                }
            }

            return results;
        }

        /// <summary>
        /// Validates this model within the specified log, making the model as valid or invalid.
        /// </summary>
        /// <param name="log">
        /// The log to write validation items to.
        /// </param>
        /// <param name="recursive">
        /// A value indicating whether to recusively call validate on child models.
        /// </param>
        public void Validate(ILog log, bool recursive)
        {
            if (log == null)
            {
                return;
            }

            ValidationResult results = this.Validate(recursive);
            if (results == null)
            {
                return;
            }

            this.AddValidationResultToLog(results, log);
        }

        /// <summary>
        /// Checks to see whether the specified string can successfully be converted into a value of
        /// the specified type.
        /// </summary>
        /// <typeparam name="T">
        /// The type that should be checked for.
        /// </typeparam>
        /// <param name="s">
        /// The string to check.
        /// </param>
        /// <param name="treatNullAsValid">
        /// A value indicating whether the value should be treated as valid when null or an empty string.
        /// </param>
        /// <returns>
        /// True if the value can be converted; otherwise, false.
        /// </returns>
        public bool Validate<T>(string s, bool treatNullAsValid)
        {
            return s.Validate<T>(treatNullAsValid, _converters);
        }

        /// <summary>
        /// Checks to see whether the specified string can successfully be converted into an array of
        /// values of the specified type.
        /// </summary>
        /// <typeparam name="T">
        /// The type that should be checked for.
        /// </typeparam>
        /// <param name="s">
        /// The string to check.
        /// </param>
        /// <param name="count">
        /// The number of values that should be converted.
        /// </param>
        /// <param name="treatNullAsValid">
        /// A value indicating whether the value should be treated as valid when null or an empty string.
        /// </param>
        /// <returns>
        /// True if the value can be converted; otherwise, false.
        /// </returns>
        public bool Validate<T>(string s, int count, bool treatNullAsValid)
        {
            return s.Validate<T>(count, treatNullAsValid, _converters);
        }

        /// <summary>
        /// Represents a recursive function that adds a <see cref="ValidationResult"/>
        /// object and its children to a log.
        /// </summary>
        /// <param name="result">
        /// The result to add.
        /// </param>
        /// <param name="log">
        /// The log to add the results to.
        /// </param>
        private void AddValidationResultToLog(ValidationResult result, ILog log)
        {
            string locationFormat = "{0} {1}({2},{3})";

            foreach (IValidationError error in result.Errors)
            {
                string message = null;
                if (error.HasLocationInformation)
                {
                    FileLocation location = error.Location;
                    message = locationFormat.FormatCurrent(
                        error.Message, location.FullPath, location.Line, location.Column);
                }
                else
                {
                    message = error.Message;
                }

                log.Error(message);
            }

            foreach (IValidationWarning warning in result.Warnings)
            {
                string message = null;
                if (warning.HasLocationInformation)
                {
                    FileLocation location = warning.Location;
                    message = locationFormat.FormatCurrent(
                        warning.Message, location.FullPath, location.Line, location.Column);
                }
                else
                {
                    message = warning.Message;
                }

                log.Warning(message);
            }

            foreach (ValidationResult child in result.ChildResults)
            {
                this.AddValidationResultToLog(child, log);
            }
        }

        /// <summary>
        /// Creates all the definitions contained inside the specified XML reader.
        /// </summary>
        /// <param name="reader">
        /// A connected XML reader that will be used to create the definitions.
        /// </param>
        private void CreateDefinitions(XmlReader reader)
        {
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }

            NumericalConstantType constantType = NumericalConstantType.Double;

            reader.ReadStartElement();
            while (reader.MoveToElementOrComment())
            {
                if (reader.NodeType == XmlNodeType.Comment)
                {
                    reader.Skip();
                }
                else if (String.Equals(reader.Name, XmlStructureNodeName))
                {
                    IStructure structure = new Structure(reader, this);
                    lock (_structures)
                    {
                        _structures.Add(structure);

                        string structName = structure.Name;
                        if (!_structureLookup.ContainsKey(structName))
                        {
                            _structureLookup.Add(structName, structure);
                        }

                        string structDataType = structure.DataType;
                        if (!String.Equals(structDataType, structName))
                        {
                            if (!_structureLookup.ContainsKey(structDataType))
                            {
                                _structureLookup.Add(structDataType, structure);
                            }
                        }
                    }
                }
                else if (String.Equals(reader.Name, XmlEnumerationNodeName))
                {
                    IEnumeration enumeration = new Enumeration(reader, this);
                    lock (_enumerations)
                    {
                        _enumerations.Add(enumeration);

                        string enumDataType = enumeration.DataType;
                        if (!_enumerationLookup.ContainsKey(enumDataType))
                        {
                            _enumerationLookup.Add(enumDataType, enumeration);
                        }
                    }

                    // Have to generate some constant values for this enumeration too
                    lock (_constants)
                    {
                        string numEnums = enumeration.EnumConstants.Count.ToStringInvariant();
                        bool empty = enumeration.EnumConstants.Count == 0;
                        long maxValue = empty ? 0 : long.MinValue;
                        long minValue = empty ? 0 : long.MaxValue;
                        foreach (IEnumConstant value in enumeration.EnumConstants)
                        {
                            long number = value.Value;
                            maxValue = Math.Max(maxValue, number);
                            minValue = Math.Min(minValue, number);
                        }

                        string memberBase = enumeration.DataType;
                        string numMembers = memberBase + "_NUM_ENUMS";
                        string maxValueStr = memberBase + "_MAX_VALUE";
                        string minValueStr = memberBase + "_MIN_VALUE";
                        _converters.Constants.Add(numMembers, numEnums, constantType);
                        _converters.Constants.Add(maxValueStr, maxValue.ToStringInvariant(), constantType);
                        _converters.Constants.Add(minValueStr, minValue.ToStringInvariant(), constantType);
                    }
                }
                else if (String.Equals(reader.Name, XmlConstNodeName))
                {
                    IConstant constant = new Constant(reader, this);
                    lock (_constants)
                    {
                        _constants.Add(constant);
                        _converters.Constants.Add(constant.Name, constant.Value, constantType);
                    }
                }
                else
                {
                    reader.Skip();
                }
            }

            if (reader.NodeType == XmlNodeType.EndElement)
            {
                reader.ReadEndElement();
            }
        }
        #endregion Methods
    }
}
