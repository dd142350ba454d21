/*
 * Receipt printer settings: serial line parameters, command strings such as Init, Cut and
 * OpenCashBox, font strings, line width, spacing, delay and USB ids. Fields are stored as given
 * and are not parsed or checked here.
 */
using Newtonsoft.Json;

namespace MellaFen.Restaurant.DtoModel.Entities
{
    public class BillPrinter : DtoEntityBase
    {
        /// <summary>
        /// Not written to or read from JSON, so it is only set locally.
        /// </summary>
        [JsonIgnore]
        public long Id { set; get; }
        public string Factory { set; get; }
        public string Name { set; get; }
        public string Model { set; get; }
        public int BaudratePort { set; get; }
        public string Parity { set; get; }
        public byte Databit { set; get; }
        public byte Stopbit { set; get; }
        public string Init { set; get; }
        public string BigFont { set; get; }
        public string IsDoubleWidth { set; get; }

        public string NormalFont { set; get; }
        public string Cut { set; get; }
        public int CharsWith { set; get; }
        public string Charset { set; get; }
        public int SpaceLine { set; get; }
        public int PrintDelay { set; get; }
        public string OpenCashBox { set; get; }
        public string ProductID { set; get; }
        public string VendorID { set; get; }
    }
}
