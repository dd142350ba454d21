/*
 * Empty base class; DtoEntityListResponse<T> requires T to derive from it.
 */
namespace MellaFen.Restaurant.DtoModel
{
    public class DtoEntityBase
    {
        public DtoEntityBase()
        {
        }
    }
}
