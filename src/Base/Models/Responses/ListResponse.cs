using System.Collections.Generic;

namespace CYVITIX.Service.Base.Models.Responses
{
    public class ListResponse<T>
    {
        public ListResponse(List<T> data)
        {
            Data = data;
        }

        public List<T> Data { get; set; }
    }
}
