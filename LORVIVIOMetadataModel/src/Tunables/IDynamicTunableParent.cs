using LORVIVIO.Base.Logging;
using LORVIVIO.Metadata.Model.Definitions.Members;

namespace LORVIVIO.Metadata.Model.Tunables
{
    /// <summary>
    /// Defines a parent tunable that has behaviours specific to a tunable array or map attribute.
    /// </summary>
    public interface IDynamicTunableParent : ITunableParent
    {
        /// <summary>
        /// Gets the element type.
        /// </summary>
        IMember ElementType { get; }

        /// <summary>
        /// Gets the number of items in this array/map tunable.
        /// </summary>
        int ItemCount { get; }

        /// <summary>
        /// Adds a new, empty item to the back of the collection.
        /// </summary>
        /// <returns>
        /// The newly created and added tunable.
        /// </returns>
        ITunable AddNewItem();

        /// <summary>
        /// Returns the index of the specified item.
        /// </summary>
        /// <param name="tunable">
        /// The tunable item whose index is being searched for.
        /// </param>
        /// <returns>
        /// The index of the specified item if it exists; -1 otherwise.
        /// </returns>
        int IndexOf(ITunable tunable);

        /// <summary>
        /// Adds a new, empty item to the collection at the specified index.
        /// </summary>
        /// <param name="index">
        /// The zero-based index at which the new item should be inserted.
        /// </param>
        /// <returns>
        /// The newly created and added tunable.
        /// </returns>
        ITunable InsertNewItem(int index);

        /// <summary>
        /// Adds an existing item to the collection at the specified index.
        /// </summary>
        /// <param name="index">
        /// The zero-based index at which the new item should be inserted.
        /// </param>
        /// <param name="reader">
        /// The XML reader object to use to deserialise the children.
        /// </param>
        /// <param name="log">
        /// Logging object.
        /// </param>
        /// <returns>
        /// The newly created and added tunable.
        /// </returns>
        ITunable InsertNewItem(int index, System.Xml.XmlReader reader, ILog log);

        /// <summary>
        /// Moves the item at the specified index to a new location in the collection.
        /// </summary>
        /// <param name="oldIndex">
        /// The zero-based index specifying the location of the item to be moved.
        /// </param>
        /// <param name="newIndex">
        /// The zero-based index specifying the new location of the item.
        /// </param>
        void MoveItem(int oldIndex, int newIndex);

        /// <summary>
        /// Removes the specified tunable from the collection.
        /// </summary>
        /// <param name="item">
        /// The item to remove.
        /// </param>
        void RemoveItem(ITunable item);

        /// <summary>
        /// Removes the tunable at the specified index.
        /// </summary>
        /// <param name="index">
        /// The zero-based index of the item to remove.
        /// </param>
        void RemoveItemAt(int index);
    } // LORVIVIO.Metadata.Model.Tunables.IDynamicTunableParent {Interface}
} // LORVIVIO.Metadata.Model.Tunables {Namespace}
