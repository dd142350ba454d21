/*
 * Base of every request class here, carrying AppName, PKV, TenantCode and SessionKey.
 */
namespace MellaFen.Restaurant.DtoModel.Request
{
    public class ApiRequest
    {
        public string AppName { set; get; }
        public string PKV { set; get; }
        public string TenantCode { set; get; }
        public string SessionKey { set; get; }
    }
}
