/*
 * A code/value setting pair, listed by SettingResponse.
 */
namespace MellaFen.Restaurant.DtoModel.Entities
{
    public class Setting : DtoEntityBase
    {
        public string Code { set; get; }
        public string Value { set; get; }
    }
}
