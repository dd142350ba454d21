/*
 * Asks for a bill to be checked with its sale way, member and SaleFlow lines.
 */
using System.Collections.Generic;
using MellaFen.Restaurant.Common.Enumerations;
using MellaFen.Restaurant.DtoModel.Entities;

namespace MellaFen.Restaurant.DtoModel.Request
{
    public class BillCheckRequest : ApiRequest
    {
        public PosSaleWay SaleWay { set; get; }
        public string HexMemberId { set; get; }
        public List<SaleFlow> SaleFlows { set; get; }
    }
}
