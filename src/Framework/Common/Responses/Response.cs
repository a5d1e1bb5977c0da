/*
 * Defines the response envelopes. Response holds a code and a message, 200 and "Success" by
 * default, and each subclass adds a payload under Data. ResponsePagination adds the total count
 * and page numbers, and the delete responses carry only ids and names. ApiControllerBase sends any
 * Response unchanged and wraps any other result in ResponseObject.
 */
using Microsoft.AspNetCore.Http;

namespace GALREVAN.Framework.Common.Responses
{
    public class Response
    {
        public Response(int code = StatusCodes.Status200OK, string message = "Success")
        {
            Code = code;
            Message = message;
        }

        public int Code { get; }
        public string Message { get; }
    }

    public class ResponseObject<T> : Response
    {
        public ResponseObject(T data)
        {
            Data = data;
        }

        public T Data { get; }
    }

    public class ResponsePagination<T> : ResponseObject<List<T>>
    {
        /// <summary>
        /// totalCount is the number of matches before paging, not the length of data.
        /// </summary>
        public ResponsePagination(List<T> data, int totalCount, int page, int size) : base(data)
        {
            TotalCount = totalCount;
            Page = page;
            Size = size;
        }

        public int TotalCount { get; }
        public int Page { get; }
        public int Size { get; }
    }

    public class ResponseDeleteModel
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
    }

    public class ResponseDelete : ResponseObject<ResponseDeleteModel>
    {
        public ResponseDelete(ResponseDeleteModel data) : base(data)
        {
        }
    }

    public class ResponseDeleteMulti : ResponseObject<List<ResponseDeleteModel>>
    {
        public ResponseDeleteMulti(List<ResponseDeleteModel> data) : base(data)
        {
        }
    }
}
