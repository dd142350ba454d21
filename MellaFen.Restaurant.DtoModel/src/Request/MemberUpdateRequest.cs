/*
 * Carries a Member record to update.
 */
using MellaFen.Restaurant.DtoModel.Entities;

namespace MellaFen.Restaurant.DtoModel.Request
{
    public class MemberUpdateRequest:  ApiRequest
    {
       public Member Member { set; get; }
    }
}
