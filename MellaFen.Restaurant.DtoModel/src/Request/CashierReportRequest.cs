/*
 * Begin and end times of a cashier report, as strings.
 */
namespace MellaFen.Restaurant.DtoModel.Request
{
    public class CashierReportRequest : ApiRequest
    {
        public string BeginTime { set; get; }
        public string EndTime { set; get; }
    }
}
