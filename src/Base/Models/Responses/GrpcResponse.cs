namespace CYVITIX.Service.Base.Models.Responses
{
    /// <summary>
    /// Base of the back-end response messages; not a data contract itself, each model declares
    /// Error as its own field 1.
    /// </summary>
    public abstract class GrpcResponse
    {
        public abstract GrpcError? Error { get; set; }
    }
}
