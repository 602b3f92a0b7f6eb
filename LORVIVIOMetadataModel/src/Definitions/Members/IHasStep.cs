namespace LORVIVIO.Metadata.Model.Definitions.Members
{
    /// <summary>
    /// Defines a model that has a step value property
    /// </summary>
    public interface IHasStep<T> : IMember
    {
        #region Properties

        /// <summary>
        /// Gets or sets the step value bounding value
        /// </summary>
        T Step { get; set; }

        #endregion
    }
} // LORVIVIO.Metadata.Model.Definitions.Members
