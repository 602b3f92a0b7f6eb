using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Xml;
using LORVIVIO.Editor.Model;

namespace LORVIVIO.Metadata.Model.Definitions
{
    /// <summary>
    /// Represents the interface that all constant classes have to implement.
    /// </summary>
    public interface IConstant : IModel, INotifyPropertyChanged, ICloneable, IEquatable<IModel>, IUndoEngineProvider, IEquatable<IConstant>
    {
        #region Properties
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
        /// Gets or sets the name of the constant.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Gets or sets the value of the constant.
        /// </summary>
        string Value { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// Clones the current constant.
        /// </summary>
        /// <returns></returns>
        new IConstant Clone();

        /// <summary>
        /// Serialises this constant into the given xml writer.
        /// </summary>
        /// <param name="writer"></param>
        void Serialise(XmlWriter writer, bool saveFileInfo);
        #endregion
    } // IConstant

} // LORVIVIO.Metadata.Model.Definitions namespace
