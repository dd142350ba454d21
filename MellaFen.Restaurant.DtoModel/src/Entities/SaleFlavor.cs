/*
 * A flavor chosen on a sale line; only HexId, Name and Price are serialized.
 */
using Newtonsoft.Json;

namespace MellaFen.Restaurant.DtoModel.Entities
{
    public class SaleFlavor : DtoEntityBase
    {
        [JsonIgnore]
        public long Id { set; get; }
        public string HexId { set; get; }
        public string Name { set; get; }
        public decimal Price { set; get; }
    }
}
