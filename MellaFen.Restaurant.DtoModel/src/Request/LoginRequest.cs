/*
 * Sends operator code and password for login.
 */
namespace MellaFen.Restaurant.DtoModel.Request
{
    public class LoginRequest : ApiRequest
    {
        public string OperatorCode { set; get; }
        public string Password { set; get; }
    }
}
