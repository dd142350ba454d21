/*
 * A sellable item with code, name, price, type byte, image path and description. CategoryId is
 * nullable, so an item may have no category.
 */
namespace MellaFen.Restaurant.DtoModel.Entities
{
    public class Item : DtoEntityBase
    {
        public long Id { set; get; }
        public string ItemCode { set; get; }
        public string ItemName { set; get; }
        public long? CategoryId { set; get; }
        public decimal SalePrice { set; get; }
        public byte ItemType { set; get; }
        public string ImagePath { set; get; }
        public string Description { set; get; }
    }
}
