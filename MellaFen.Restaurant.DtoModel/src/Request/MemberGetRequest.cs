/*
 * Carries a member code and a phone for a member lookup.
 */
namespace MellaFen.Restaurant.DtoModel.Request
{
    public class MemberGetRequest : ApiRequest
    {
        public string MemberCode { set; get; }
        public string Phone { set; get; }
    }
}
