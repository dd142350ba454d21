/*
 * Links ItemId to DetailItemId with a decimal quantity.
 */
namespace MellaFen.Restaurant.DtoModel.Entities
{
    public class ItemDetail : DtoEntityBase
    {
        public long Id { set; get; }
        public long ItemId { set; get; }
        public long DetailItemId { set; get; }
        public decimal Qty { set; get; }
    }
}
