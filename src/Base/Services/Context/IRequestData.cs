namespace CYVITIX.Service.Base.Services.Context
{
    /// <summary>
    /// Data of the current HTTP request that is passed on to back-end calls.
    /// </summary>
    public interface IRequestData
    {
        string? Authorization { get; }
    }
}
