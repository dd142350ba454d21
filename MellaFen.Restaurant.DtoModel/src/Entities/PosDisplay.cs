/*
 * Customer display settings. The serial fields are Baudrate, Parity, Databit, Stopbit and the
 * DTR/RTS flags. There are three line slots, each with Before, Display and After strings, and
 * Light strings for price, total, paid and change. Id and the Sound fields are marked JsonIgnore,
 * so they never cross JSON and keep their defaults after deserializing. Values are plain strings
 * and shorts with no checks here.
 */
using Newtonsoft.Json;

namespace MellaFen.Restaurant.DtoModel.Entities
{
    public class PosDisplay : DtoEntityBase
    {
        [JsonIgnore]
        public long Id { set; get; }
        public string Factory { set; get; }
        public string Name { set; get; }
        public string Model { set; get; }
        public short Language { set; get; }
        public short Lines { set; get; }
        public short Length { set; get; }
        public string Charset { set; get; }
        public int Baudrate { set; get; }
        public string Parity { set; get; }
        public short Databit { set; get; }
        public short Stopbit { set; get; }
        public short FlagDTR { set; get; }
        public short FlagRTS { set; get; }
        public string InitCmd { set; get; }
        public string Line1Before { set; get; }
        public string Line1Display { set; get; }
        public string Line1After { set; get; }
        public string Line2Before { set; get; }
        public string Line2Display { set; get; }
        public string Line2After { set; get; }
        public string Line3Before { set; get; }
        public string Line3Display { set; get; }
        public string Line3After { set; get; }
        public short LightDisplay { set; get; }
        public string LightBlack { set; get; }
        public string LightPrice { set; get; }
        public string LightTotal { set; get; }
        public string LightPaid { set; get; }
        public string LightChange { set; get; }
        [JsonIgnore]
        public short SoundFunc { set; get; }
        [JsonIgnore]
        public string SoundCmd1 { set; get; }
        [JsonIgnore]
        public string SoundCmd2 { set; get; }
        [JsonIgnore]
        public string SoundCmd3 { set; get; }
    }
}
