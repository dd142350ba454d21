/*
 * Sends a password for logout.
 */
namespace MellaFen.Restaurant.DtoModel.Request
{
    public class LogoutRequest : ApiRequest
    {
        public string Password { set; get; }
    }
}
