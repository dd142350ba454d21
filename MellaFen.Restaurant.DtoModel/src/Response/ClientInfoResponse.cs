/*
 * Returns client code, bill date, time and the highest bill number so far.
 */
using MellaFen.Restaurant.DtoModel.Entities;

namespace MellaFen.Restaurant.DtoModel.Response
{
    public class ClientInfoResponse : ApiResponse
    {
        public string ClientCode { set; get; }
        public string BillDate { set; get; }
        public string Time { set; get; }
        public int BillMaxNo { set; get; }
    }
}
