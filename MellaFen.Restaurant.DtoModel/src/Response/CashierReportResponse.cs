/*
 * Wraps the CashierReport built for a report request.
 */
using MellaFen.Restaurant.DtoModel.Entities;

namespace MellaFen.Restaurant.DtoModel.Response
{
    public class CashierReportResponse : ApiResponse
    {
        public CashierReport Report { set; get; }
    }
}
