/*
 * A sales bill as sent between till and cloud: number, client, sale way, totals, member, discount
 * and operator data, with its SaleFlow rows and PayFlow rows. BillCommitRequest and
 * BillQueryResponse carry it whole.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MellaFen.Restaurant.DtoModel.Entities
{
    public class Bill : DtoEntityBase
    {
        public string HexId { set; get; }

        public string BillNo { set; get; }
        public string ClientCode { set; get; }
        public MellaFen.Restaurant.Common.Enumerations.PosSaleWay SaleWay { set; get; }
        public decimal SaleMoney { set; get; }

        /// <summary>
        /// Newtonsoft skips this in JSON both ways, so only HexMemberId travels; MemberId stays
        /// null after deserializing.
        /// </summary>
        [JsonIgnore]
        public long? MemberId { set; get; }

        public string HexMemberId { set; get; }
        public string MemberCode { set; get; }
        public string CardNo { set; get; }
        public bool IsTakeAway { set; get; }
        public MellaFen.Restaurant.Common.Enumerations.PosDiscountType DiscountType { set; get; }
        public string OperatorCode { set; get; }
        public string OperDate { set; get; }
        public string Memo { set; get; }
        public List<SaleFlow> SaleFlows { set; get; }
        public List<PayFlow> PayFlows { set; get; }

    }
}
