using LORVIVIO.Editor.Model;

namespace LORVIVIO.Metadata.Model.Tunables
{
    public interface ITunableParent : IModel
    {
        /// <summary>
        /// Gets the base path for all children who belong to this parent
        /// </summary>
        string BasePath { get; }

        /// <summary>
        /// Gets child tunables.
        /// </summary>
        ReadOnlyModelCollection<ITunable> Tunables { get; }

        /// <summary>
        /// Gets the top-level tunable structure.
        /// </summary>
        TunableStructure TunableStructure { get; }

        /// <summary>
        /// Updates the has default value property
        /// </summary>
        void UpdateHasDefaultValue();
    } // LORVIVIO.Metadata.Model.Tunables.ITunableParent {Interface}
} // LORVIVIO.Metadata.Model.Tunables {Namespace}
