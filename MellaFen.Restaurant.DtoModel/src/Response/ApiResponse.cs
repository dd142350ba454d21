/*
 * Base response: the constructor sets Code to VALUES.FAILED and Message to empty. JSON without a
 * Code therefore reads as failed.
 */
using MellaFen.Restaurant.DtoModel.Enumerations;

namespace MellaFen.Restaurant.DtoModel.Response
{
    public class ApiResponse
    {
        public ApiResponse()
        {
            Code = VALUES.FAILED;//failed
            Message = string.Empty;
        }
        public int Code { set; get; }
        public string Message { set; get; }
    }
}
