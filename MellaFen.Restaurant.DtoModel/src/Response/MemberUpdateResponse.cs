/*
 * Returns the id of the updated member.
 */
namespace MellaFen.Restaurant.DtoModel.Response
{
    public class MemberUpdateResponse : ApiResponse
    {
        public long MemberId { set; get; }
    }
}
