/*
 * Returns the Bill found for a BillQueryRequest.
 */
using MellaFen.Restaurant.DtoModel.Entities;

namespace MellaFen.Restaurant.DtoModel.Response
{
    public class BillQueryResponse : ApiResponse
    {
        public Bill Bill { set; get; }
    }
}
