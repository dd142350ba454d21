/*
 * A member category with its discount rate and score flag. It can be cloned.
 */
using System;

namespace MellaFen.Restaurant.DtoModel.Entities
{
    public class MemberCategory : DtoEntityBase, ICloneable
    {
        public long Id { set; get; }
        public string Name { set; get; }
        public short DiscountRate { set; get; }
        public string IsCountScore { set; get; }

        /// <summary>
        /// Shallow copy via MemberwiseClone; every field is a value type or string, so the copy
        /// shares nothing mutable.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
