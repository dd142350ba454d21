/*
 * Holds one signed-in client session: login code, tenant, edition, branch, operator and time zone.
 * Its property names match fields of LoginResponse, and NowZoneTime derives the current time from
 * TimeZone.
 */
using System;
namespace MellaFen.Restaurant.DtoModel
{
    public class CloudRestClientUserContext
    {
        public string LoginCode { get; set; }
        public long LastRequestTime { get; set; }
        public long TenantId { get; set; }
        public byte ProductEdition { get; set; }
        public long BranchId { get; set; }
        public string BranchCode { get; set; }
        public string BranchName { get; set; }
        public string BranchType { get; set; }
        public string TimeZone { get; set; }
        public DateTime NowZoneTime
        {
            get
            {
                // This is recomputed on every read. An unset or empty TimeZone gives plain local
                // DateTime.Now, and any other value is passed to DateTimeExtension.TryZoneTime.
                if (string.IsNullOrEmpty(TimeZone)) return DateTime.Now;
                else return DateTimeExtension.TryZoneTime(DateTime.Now, TimeZone);
            }
        }
        public long OperatorId { get; set; }
        public string OperatorCode { get; set; }
        public string OperatorName { get; set; }
    }
}
