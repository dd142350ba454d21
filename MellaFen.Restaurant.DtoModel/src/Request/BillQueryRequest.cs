/*
 * Asks for a single bill by BillNo.
 */
namespace MellaFen.Restaurant.DtoModel.Request
{
    public class BillQueryRequest : ApiRequest
    {
        public string BillNo { set; get; }
    }
}
