namespace CYVITIX.Service.Base.Models.Responses
{
    /// <summary>
    /// The answer when discovery finds no back end for a service.
    /// </summary>
    public class ServiceNotAvaliableResponse : ErrorResponse
    {
        public ServiceNotAvaliableResponse(string serviceName)
            : base(503, $"Service {serviceName} is not available.")
        {
        }
    }
}
