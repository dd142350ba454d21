/*
 * Returns checked SaleFlow lines with the server date and time as strings.
 */
using System.Collections.Generic;
using MellaFen.Restaurant.DtoModel.Entities;

namespace MellaFen.Restaurant.DtoModel.Response
{
    public class BillCheckResponse : ApiResponse
    {
        public string ServerDate { set; get; }
        public string ServerTime { set; get; }
        public List<SaleFlow> SaleFlows { set; get; }
    }
}
