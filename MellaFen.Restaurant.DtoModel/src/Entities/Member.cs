namespace MellaFen.Restaurant.DtoModel.Entities
{
    /// <summary>
    /// A member with the card, category and score that a bill refers to.
    /// </summary>
    public class Member : DtoEntityBase
    {
        public long Id { set; get; }
        public string Code { set; get; }
        public string Name { set; get; }
        public string Phone { set; get; }
        public string CardNo { set; get; }
        public long CategoryId { set; get; }
        public decimal Score { set; get; }
    }
}
