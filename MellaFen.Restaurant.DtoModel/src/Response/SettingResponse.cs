/*
 * Returns a list of Setting code/value pairs with a count.
 */
using System.Collections.Generic;
using MellaFen.Restaurant.DtoModel.Entities;

namespace MellaFen.Restaurant.DtoModel.Response
{
    public class SettingResponse : ApiResponse
    {
        public int Count { set; get; }
        public List<Setting> Settings { set; get; }
    }
}
