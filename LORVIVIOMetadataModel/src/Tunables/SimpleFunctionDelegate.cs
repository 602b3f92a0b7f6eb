namespace LORVIVIO.Metadata.Model.Tunables
{
    /// <summary>
    /// A function without arguments that returns a value, such as <c>() => settings</c>.
    /// </summary>
    public delegate object SimpleFunctionDelegate();
} // LORVIVIO.Metadata.Model.Tunables {Namespace}
