using System;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using LORVIVIO.Editor.Model;
using LORVIVIO.Metadata.Model.Definitions.Members;

namespace LORVIVIO.Metadata.Model.Tunables
{
    /// <summary>
    /// Defines the class that represents an actual instance of a tunable value based on the metadata structure it
    /// references.
    /// </summary>
    public interface ITunable : IModel, IEquatable<ITunable>
    {
        #region Properties

        /// <summary>
        /// Gets a value indicating whether this tunable can inherit its value.
        /// </summary>
        bool CanInheritValue { get; }

        /// <summary>
        /// Gets or sets a value indicating whether this tunable has a value set that doesn't
        /// use the default value inherited from the metadata structure member.
        /// </summary>
        bool HasDefaultValue { get; set; }

        /// <summary>
        /// Gets the depth of the inheritance hierarchy. This will be 0 if the tunable doesn't have a value set
        /// an inheritance parent.
        /// </summary>
        int InheritanceHierarchyDepth { get; }

        /// <summary>
        /// Gets the number of parents this tunable has. 0 means this tunable doesn't have a value set.
        /// </summary>
        int InheritanceLevel { get; }

        /// <summary>
        /// Gets the tunable that is the first in this tunable's inheritance hierarchy. If there
        /// isn't a hierarchy that has a value set in it this return null.
        /// </summary>
        ITunable InheritanceParent { get; }

        /// <summary>
        /// Gets or sets a value indicating whether this tunable property is locked.
        /// </summary>
        bool IsLocked { get; set; }

        /// <summary>
        /// Gets the metadata structure member this tunable references.
        /// </summary>
        IMember Member { get; }

        /// <summary>
        /// Gets the top-level tunable structure.
        /// </summary>
        TunableStructure TunableStructure { get; }

        /// <summary>
        /// Gets a value indicating how many levels we have to go up the inheritance tree in
        /// order to find the value that this tunable is providing. 0 if it is providing its own
        /// value. -1 if there is no value returned for this tunable.
        /// </summary>
        int ValueSourceInheritanceLevel { get; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Returns a new instance that is a clone of this instance.
        /// </summary>
        /// <returns>
        /// The cloned instance.
        /// </returns>
        new ITunable Clone();

        /// <summary>
        /// Determines whether this object and another, specific tunable, have the same value.
        /// </summary>
        /// <param name="other">
        /// An tunable to compare with this object.
        /// </param>
        /// <returns>
        /// true if the current object is equal to the other parameter based on their deep value; otherwise, false.
        /// </returns>
        bool EqualByValue(ITunable other);

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="other">
        /// An tunable to compare with this object.
        /// </param>
        /// <returns>
        /// true if the current object is equal to the other parameter; otherwise, false.
        /// </returns>
        new bool Equals(ITunable other);

        /// <summary>
        /// Resets the value for this tunable to its default and clears the provided value in data.
        /// </summary>
        void ResetValueToDefault();

        /// <summary>
        /// Serialises this tunable and its child tunables out as XML internal tunables.
        /// </summary>
        /// <param name="writer">
        /// XmlWriter representing the output stream.
        /// </param>
        /// <param name="serialiseDefaultTunables">
        /// A value indicating whether the default tunables should be serialised.
        /// </param>
        void Serialise(XmlWriter writer, bool serialiseDefaultTunables);

        #endregion Methods
    } // LORVIVIO.Metadata.Model.Tunables.ITunable {Interface}
} // LORVIVIO.Metadata.Model.Tunables {Namespace}
