/*
 * Carries operator code, password, a PosOperatorGrant value and a discount rate for a grant check.
 */
using MellaFen.Restaurant.Common.Enumerations;

namespace MellaFen.Restaurant.DtoModel.Request
{
    public class CashierGrantRequest : ApiRequest
    {
        public string OperatorCode { set; get; }
        public string Password { set; get; }
        public PosOperatorGrant PosGrant { set; get; }
        public short DiscountRate { set; get; }
    }
}
