namespace LORVIVIO.Metadata.Model.Definitions.Members
{
    /// <summary>
    /// Defines a model that has an initial value property
    /// </summary>
    public interface IHasInitialValue<T> : IMember
    {
        #region Properties

        /// <summary>
        /// Gets or sets the initial value
        /// </summary>
        T InitialValue { get; set; }

        #endregion
    }
} // LORVIVIO.Metadata.Model.Definitions.Members
