namespace VelraTro.Model
{
    /// <summary>
    /// Marks a stored entity.
    /// </summary>
    public interface IDataEntity
    {
    }
}
