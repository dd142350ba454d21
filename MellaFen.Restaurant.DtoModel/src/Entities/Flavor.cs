/*
 * A flavor option with its id, name and price.
 */
namespace MellaFen.Restaurant.DtoModel.Entities
{
    public class Flavor : DtoEntityBase
    {
        public long Id { set; get; }
        public string Name { set; get; }
        public decimal Price { set; get; }
    }
}
