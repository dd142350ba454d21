/*
 * One page of entities: Total, Count, and the entities themselves in PartialEntityList.
 */
using System.Collections.Generic;

namespace MellaFen.Restaurant.DtoModel.Response
{
    public class DtoEntityListResponse<T> : ApiResponse where T : DtoEntityBase
    {
        public int Total { set; get; }
        public int Count { set; get; }
        public List<T> PartialEntityList { set; get; }
    }
}
