/*
 * A category with an id, a name and a CategoryType value.
 */
using System;

namespace MellaFen.Restaurant.DtoModel.Entities
{
    public class Category : DtoEntityBase
    {
        public long Id { set; get; }
        public string Name { set; get; }
        public MellaFen.Restaurant.Common.Enumerations.CategoryType Type { set; get; }
    }
}
