/*
 * Carries the old and new password.
 */
namespace MellaFen.Restaurant.DtoModel.Request
{
    public class UpdatePassRequest : ApiRequest
    {
        public string OldPass { set; get; }
        public string NewPass { set; get; } 
        
    }
    
}
