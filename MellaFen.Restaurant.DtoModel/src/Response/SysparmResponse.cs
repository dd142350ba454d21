/*
 * System parameters: currency unit and prefix flag, change rounding, bill title and branch-name
 * flag.
 */
namespace MellaFen.Restaurant.DtoModel.Response
{
    public class SysparmResponse : ApiResponse
    {
        /// <summary>
        /// Sets defaults; JSON deserialization overwrites these only when the fields are present.
        /// </summary>
        public SysparmResponse()
        {
            this.CurrencyUnit = "元";
            this.CurrencyUnitIsPrefix = "N";
        }
        public string CurrencyUnit { set; get; }
        public string CurrencyUnitIsPrefix { set; get; }
        public string SmallChangeRound { set; get; }
        public string BillPrintTitle { set; get; }
        public string IsPrintBranchName { set; get; }
    }
}
