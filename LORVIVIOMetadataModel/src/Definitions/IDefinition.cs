using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using LORVIVIO.Editor.Model;

namespace LORVIVIO.Metadata.Model.Definitions
{
    /// <summary>
    /// Represents the interface that all definition classes have to implement.
    /// </summary>
    public interface IDefinition : IModel, INotifyPropertyChanged, ICloneable, IEquatable<IModel>, IUndoEngineProvider, IEquatable<IDefinition>
    {
        #region Properties
        /// <summary>
        /// Gets or sets a value indicating the name of the data type the current object 
        /// represents.
        /// </summary>
        string DataType { get; set; }

        /// <summary>
        /// Gets the dictionary that contains the current object.
        /// </summary>
        IDefinitionDictionary Dictionary { get; }

        /// <summary>
        /// Gets or sets the name of the file that contains the current object.
        /// </summary>
        string Filename { get; set; }

        /// <summary>
        /// Gets or sets the line number the current object starts on within the file
        /// it has been defined in.
        /// </summary>
        int LineNumber { get; set; }

        /// <summary>
        /// Gets or sets the line position the current object starts on within the file
        /// it has been defined in.
        /// </summary>
        int LinePosition { get; set; }

        /// <summary>
        /// Gets the file location that represents where the current object has been
        /// loaded from.
        /// </summary>
        LORVIVIO.Editor.Model.FileLocation Location { get; }

        /// <summary>
        /// Gets the namespace the type is defined in.
        /// </summary>
        string Namespace { get; }

        /// <summary>
        /// Gets the list of namespaces declared within the file that this definition
        /// loaded from.
        /// </summary>
        IEnumerable<string> Namespaces { get; }

        /// <summary>
        /// Gets the scope for the current definition. (e.g. Demo::Physics, Demo).
        /// </summary>
        string Scope { get; }

        /// <summary>
        /// Gets a value indicating the short name of the data type the current object
        /// represents.
        /// </summary>
        string ShortDataType { get; }
        #endregion Properties 

        #region Methods
        /// <summary>
        /// Determines whether the current definition references any of its components
        /// to the specified item
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        bool IsReferencedBy(string type);
        #endregion Methods
    } // IDefinition

} // LORVIVIO.Metadata.Model.Definitions namespace
