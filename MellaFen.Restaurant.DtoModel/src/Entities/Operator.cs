using MellaFen.Restaurant.Common.Enumerations;

namespace MellaFen.Restaurant.DtoModel.Entities
{
    /// <summary>
    /// An operator with the POS grant and the discount limit that the login hands back.
    /// </summary>
    public class Operator : DtoEntityBase
    {
        public long Id { set; get; }
        public string Code { set; get; }
        public string Name { set; get; }
        public string IsCashier { set; get; }
        public PosOperatorGrant PosGrant { set; get; }
        public short DiscountLimit { set; get; }
    }
}
