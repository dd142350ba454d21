/*
 * One payment line of a bill, in Bill.PayFlows: row number, pay flag, payment and currency ids,
 * rate, amount and card number, plus names.
 */
namespace MellaFen.Restaurant.DtoModel.Entities
{
    public class PayFlow : DtoEntityBase
    {
        public short RowNo { set; get; }
        public MellaFen.Restaurant.Common.Enumerations.PosPayFlag PayFlag { set; get; }
        public long PaymentId { set; get; }
        public long CurrencyId { set; get; }
        public decimal CurrencyRate { set; get; }
        public decimal PayAmt { set; get; }
        public string PayCardNo { set; get; }

        public string PaymentCode { set; get; }
        public string PaymentName { set; get; }
        public string CurrencyName { set; get; }
    }
}
