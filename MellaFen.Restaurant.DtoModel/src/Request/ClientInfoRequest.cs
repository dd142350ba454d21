/*
 * Sends a GUID to ask for client info.
 */
namespace MellaFen.Restaurant.DtoModel.Request
{
    public class ClientInfoRequest : ApiRequest
    {
        public string GUID { set; get; }
    }
}
