namespace MilkTea
{
    /// <summary>
    /// Views are sorted by layer first, then by order within the layer.
    /// </summary>
    public enum Layer
    {
        Base,
    }
}
