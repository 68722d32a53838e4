namespace CYVITIX.Service.Base.Models.Responses
{
    public class ObjectResponse<T>
    {
        public ObjectResponse(T data)
        {
            Data = data;
        }

        public T Data { get; set; }
    }
}
