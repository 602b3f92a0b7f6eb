namespace LORVIVIO.Metadata.Model.Definitions.Members
{
    /// <summary>
    /// Represents something that provides a range value; <see cref="IHasRange{T}"/> gives the
    /// typed bounds.
    /// </summary>
    public interface IHasRange : IMember
    {
    } // LORVIVIO.Metadata.Model.Definitions.Members.IHasRange {Interface}
} // LORVIVIO.Metadata.Model.Definitions.Members {Namespace}
