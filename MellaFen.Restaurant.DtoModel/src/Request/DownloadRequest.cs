/*
 * Asks for a download from StartId, with a RequestCount and an integer ValueType.
 */
using System;

namespace MellaFen.Restaurant.DtoModel.Request
{
    public class DownloadRequest : ApiRequest
    {
        public long StartId { set; get; }
        public int ValueType { set; get; }
        public int RequestCount { set; get; }
    }
}
