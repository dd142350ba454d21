/*
 * A branch record; only Id, Code and Name go through JSON, and the contact, address and type
 * fields are skipped.
 */
using System;
using Newtonsoft.Json;

namespace MellaFen.Restaurant.DtoModel.Entities
{
    public class Branch : DtoEntityBase
    {
        public long Id { set; get; }
        public string Code { set; get; }
        public string Name { set; get; }
        [JsonIgnore]
        public string Contacts { set; get; }
        [JsonIgnore]
        public string Phone { set; get; }
        [JsonIgnore]
        public string Address { set; get; }
        [JsonIgnore]
        public string Type { set; get; }
    }
}
