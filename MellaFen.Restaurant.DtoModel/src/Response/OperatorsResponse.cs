/*
 * Returns a list of Operator records with a count.
 */
using System.Collections.Generic;
using MellaFen.Restaurant.DtoModel.Entities;

namespace MellaFen.Restaurant.DtoModel.Response
{
    public class OperatorsResponse : ApiResponse
    {
        public int Count { set; get; }
        public List<Operator> Operators { set; get; }
    }
}
