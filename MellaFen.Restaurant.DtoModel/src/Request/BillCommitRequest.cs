/*
 * Carries one whole Bill to commit.
 */
using MellaFen.Restaurant.DtoModel.Entities;

namespace MellaFen.Restaurant.DtoModel.Request
{
    public class BillCommitRequest : ApiRequest
    {
        public Bill Bill { set; get; }
    }
}
