/*
 * Returns the operation date and a member score after commit.
 */
namespace MellaFen.Restaurant.DtoModel.Response
{
    public class BillCommitResponse : ApiResponse
    {
        public string OperDate { set; get; }
        public decimal MemberAccountScore { set; get; }
    }
}
