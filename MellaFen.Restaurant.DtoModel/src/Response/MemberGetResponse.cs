/*
 * Returns the member found and its MemberCategory.
 */
using MellaFen.Restaurant.DtoModel.Entities;
using MellaFen.Restaurant.Common.Enumerations;

namespace MellaFen.Restaurant.DtoModel.Response
{
    public class MemberGetResponse : ApiResponse
    {
        public MemberCategory MemberCategory { set; get; }
        public Member Member { set; get; }
    }
}
