/*
 * Stand-in for the maker's LORVIVIO.Editor.Model library, which can't be had: the model base that
 * raises property changes, ordered model collections, and validation results with their file
 * locations. See README.md.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using LORVIVIO.Editor;

namespace LORVIVIO.Editor.Model
{
    /// <summary>
    /// A model that raises property changes, knows its parent and validates itself.
    /// </summary>
    public interface IModel : INotifyPropertyChanged, ICloneable
    {
        /// <summary>
        /// Gets the model that owns this one; null at the top.
        /// </summary>
        IModel Parent { get; }

        /// <summary>
        /// Validates this model.
        /// </summary>
        ValidationResult Validate(bool recursive);
    } // LORVIVIO.Editor.Model.IModel {Interface}

    /// <summary>
    /// Something that provides an undo engine.
    /// </summary>
    public interface IUndoEngineProvider
    {
        /// <summary>
        /// Gets the undo engine; null when there is none.
        /// </summary>
        UndoEngine UndoEngine { get; }
    } // LORVIVIO.Editor.Model.IUndoEngineProvider {Interface}

    /// <summary>
    /// The base of a model: stores property values and raises their changes.
    /// </summary>
    public abstract class ModelBase : IModel
    {
        #region Events
        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion // Events

        #region Properties
        /// <summary>
        /// Gets the model that owns this one; null at the top.
        /// </summary>
        public virtual IModel Parent
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the undo engine; null when there is none.
        /// </summary>
        public virtual UndoEngine UndoEngine
        {
            get { return null; }
        }
        #endregion // Properties

        #region Methods
        /// <summary>
        /// Creates a copy of this model.
        /// </summary>
        public virtual object DeepClone()
        {
            return MemberwiseClone();
        }

        /// <summary>
        /// Validates this model; the base finds nothing wrong.
        /// </summary>
        public virtual ValidationResult Validate(bool recursive)
        {
            return new ValidationResult();
        }

        /// <summary>
        /// Creates a copy of this model.
        /// </summary>
        object ICloneable.Clone()
        {
            return DeepClone();
        }

        /// <summary>
        /// Raises <see cref="PropertyChanged"/> for the named property.
        /// </summary>
        protected void NotifyPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Stores the value and, when it changed, raises <see cref="PropertyChanged"/> for the
        /// calling property.
        /// </summary>
        /// <returns>
        /// True if the value changed; otherwise, false.
        /// </returns>
        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            return SetProperty(ref field, value, new string[] { propertyName });
        }

        /// <summary>
        /// Stores the value and, when it changed, raises <see cref="PropertyChanged"/> for each
        /// named property.
        /// </summary>
        /// <returns>
        /// True if the value changed; otherwise, false.
        /// </returns>
        protected bool SetProperty<T>(ref T field, T value, params string[] propertyNames)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }

            field = value;
            foreach (string propertyName in propertyNames)
            {
                NotifyPropertyChanged(propertyName);
            }

            return true;
        }
        #endregion // Methods
    } // LORVIVIO.Editor.Model.ModelBase {Class}

    /// <summary>
    /// An ordered collection of models.
    /// </summary>
    public class ModelCollection<T> : Collection<T>
    {
        #region Constructors
        /// <summary>
        /// Initialises a new instance of the <see cref="ModelCollection{T}"/> class.
        /// </summary>
        public ModelCollection()
        {
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="ModelCollection{T}"/> class owned by a model.
        /// </summary>
        public ModelCollection(IModel owner)
        {
        }
        #endregion // Constructors

        #region Methods
        /// <summary>
        /// Adds the items in order.
        /// </summary>
        public void AddRange(IEnumerable<T> items)
        {
            foreach (T item in items)
            {
                Add(item);
            }
        }
        #endregion // Methods
    } // LORVIVIO.Editor.Model.ModelCollection{T} {Class}

    /// <summary>
    /// A read-only view of a model collection that follows its changes.
    /// </summary>
    public class ReadOnlyModelCollection<T> : ReadOnlyCollection<T>
    {
        #region Constructor
        /// <summary>
        /// Initialises a new instance of the <see cref="ReadOnlyModelCollection{T}"/> class.
        /// </summary>
        public ReadOnlyModelCollection(ModelCollection<T> items)
            : base(items)
        {
        }
        #endregion // Constructor
    } // LORVIVIO.Editor.Model.ReadOnlyModelCollection{T} {Class}

    /// <summary>
    /// Extension methods on model collections.
    /// </summary>
    public static class ModelCollectionExtensions
    {
        /// <summary>
        /// Gets a read-only view of the collection.
        /// </summary>
        public static ReadOnlyModelCollection<T> ToReadOnly<T>(this ModelCollection<T> collection)
        {
            return new ReadOnlyModelCollection<T>(collection);
        }
    } // LORVIVIO.Editor.Model.ModelCollectionExtensions {Class}

    /// <summary>
    /// A place in a file.
    /// </summary>
    public class FileLocation
    {
        #region Constructor
        /// <summary>
        /// Initialises a new instance of the <see cref="FileLocation"/> class.
        /// </summary>
        public FileLocation(int line, int column, string fullPath)
        {
            Line = line;
            Column = column;
            FullPath = fullPath;
        }
        #endregion // Constructor

        #region Properties
        /// <summary>
        /// Gets the line number.
        /// </summary>
        public int Line { get; private set; }

        /// <summary>
        /// Gets the column number.
        /// </summary>
        public int Column { get; private set; }

        /// <summary>
        /// Gets the full path of the file.
        /// </summary>
        public string FullPath { get; private set; }
        #endregion // Properties
    } // LORVIVIO.Editor.Model.FileLocation {Class}

    /// <summary>
    /// An error found by validation.
    /// </summary>
    public interface IValidationError
    {
        /// <summary>
        /// Gets the message.
        /// </summary>
        string Message { get; }

        /// <summary>
        /// Gets the place in a file the error was found at; null when there is none.
        /// </summary>
        FileLocation Location { get; }

        /// <summary>
        /// Gets a value indicating whether the error has a location.
        /// </summary>
        bool HasLocationInformation { get; }
    } // LORVIVIO.Editor.Model.IValidationError {Interface}

    /// <summary>
    /// A warning found by validation.
    /// </summary>
    public interface IValidationWarning
    {
        /// <summary>
        /// Gets the message.
        /// </summary>
        string Message { get; }

        /// <summary>
        /// Gets the place in a file the warning was found at; null when there is none.
        /// </summary>
        FileLocation Location { get; }

        /// <summary>
        /// Gets a value indicating whether the warning has a location.
        /// </summary>
        bool HasLocationInformation { get; }
    } // LORVIVIO.Editor.Model.IValidationWarning {Interface}

    /// <summary>
    /// The errors and warnings that a validation found, with the results of its children.
    /// </summary>
    public class ValidationResult
    {
        #region Nested Classes
        private sealed class Item : IValidationError, IValidationWarning
        {
            public Item(string message, FileLocation location, string propertyName)
            {
                Message = message;
                Location = location;
                PropertyName = propertyName;
            }

            public string Message { get; private set; }

            public FileLocation Location { get; private set; }

            public string PropertyName { get; private set; }

            public bool HasLocationInformation
            {
                get { return Location != null; }
            }
        } // ValidationResult.Item {Class}
        #endregion // Nested Classes

        #region Fields
        private readonly List<IValidationError> _errors = new List<IValidationError>();
        private readonly List<IValidationWarning> _warnings = new List<IValidationWarning>();
        private readonly List<ValidationResult> _childResults = new List<ValidationResult>();
        #endregion // Fields

        #region Properties
        /// <summary>
        /// Gets the errors found by this validation.
        /// </summary>
        public IList<IValidationError> Errors
        {
            get { return _errors; }
        }

        /// <summary>
        /// Gets the warnings found by this validation.
        /// </summary>
        public IList<IValidationWarning> Warnings
        {
            get { return _warnings; }
        }

        /// <summary>
        /// Gets the results of the children's validations.
        /// </summary>
        public IList<ValidationResult> ChildResults
        {
            get { return _childResults; }
        }
        #endregion // Properties

        #region Methods
        /// <summary>
        /// Adds an error found at a place in a file.
        /// </summary>
        public void AddError(string message, FileLocation location)
        {
            _errors.Add(new Item(message, location, null));
        }

        /// <summary>
        /// Adds an error found on the named property.
        /// </summary>
        public void AddError(string propertyName, string message)
        {
            _errors.Add(new Item(message, null, propertyName));
        }

        /// <summary>
        /// Adds a warning found at a place in a file.
        /// </summary>
        public void AddWarning(string message, FileLocation location)
        {
            _warnings.Add(new Item(message, location, null));
        }

        /// <summary>
        /// Adds the result of a child's validation.
        /// </summary>
        public void AddChildResults(ValidationResult child)
        {
            if (child != null)
            {
                _childResults.Add(child);
            }
        }

        /// <summary>
        /// Gets the errors of this result and of all its children, in order.
        /// </summary>
        public IList<IValidationError> GetErrorsIncludingChildren()
        {
            List<IValidationError> errors = new List<IValidationError>(_errors);
            foreach (ValidationResult child in _childResults)
            {
                errors.AddRange(child.GetErrorsIncludingChildren());
            }

            return errors;
        }
        #endregion // Methods
    } // LORVIVIO.Editor.Model.ValidationResult {Class}
} // LORVIVIO.Editor.Model {Namespace}
