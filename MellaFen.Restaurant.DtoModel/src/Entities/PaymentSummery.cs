/*
 * Payment totals for a cashier report. Each PaymentSummery names one payment and lists
 * PaymentTotal rows. Each row splits that payment by SaleWay and PayFlag, with a count and an
 * amount.
 */
using System.Collections.Generic;

namespace MellaFen.Restaurant.DtoModel.Entities
{
    public class PaymentSummery : DtoEntityBase
    {
        public string PaymentCode { set; get; }
        public string PaymentName { set; get; }
        public List<PaymentTotal> Totals { set; get; }
    }

    public class PaymentTotal : DtoEntityBase
    {
        public MellaFen.Restaurant.Common.Enumerations.PosSaleWay SaleWay { set; get; }
        public MellaFen.Restaurant.Common.Enumerations.PosPayFlag PayFlag { set; get; }
        public int Count { set; get; }
        public decimal Amount { set; get; }
    }
}
