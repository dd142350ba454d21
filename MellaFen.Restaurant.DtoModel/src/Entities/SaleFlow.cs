/*
 * One sale line of a bill, used in Bill, BillCheckRequest and BillCheckResponse. It holds prices,
 * quantity, flavor add-on amount, amount, discount and item type. PackageDetails nests further
 * SaleFlow rows, so a line can contain sub-lines.
 */
using System.Collections.Generic;
using MellaFen.Restaurant.Common.Enumerations;
using Newtonsoft.Json;

namespace MellaFen.Restaurant.DtoModel.Entities
{
    public class SaleFlow : DtoEntityBase
    {
        /// <summary>
        /// Id, ItemId and PackageDetailsTotalPrice are JsonIgnore, so only the Hex ids travel.
        /// </summary>
        [JsonIgnore]
        public long Id { set; get; }
        public string HexId { set; get; }
        public short RowNo { set; get; }
        [JsonIgnore]
        public long ItemId { set; get; }
        public string HexItemId { set; get; }

        public decimal OriginalPrice { set; get; }
        public decimal Price { set; get; }
        public decimal Qty { set; get; }
        public decimal FlavorAddAmount { set; get; }
        public decimal Amount { set; get; }
        public PosDiscountType DiscountType { set; get; }
        public ItemItemType ItemType { set; get; }
        /// <summary>
        /// Holds SaleFlow rows of the same type, so code walking it may need to recurse.
        /// </summary>
        public IList<SaleFlow> PackageDetails { get; set; }
        public IList<SaleFlavor> FlavorList { get; set; }

        public string ItemCode { set; get; }
        public string ItemName { set; get; }
        [JsonIgnore]
        public decimal PackageDetailsTotalPrice { set; get; }
    }
}
