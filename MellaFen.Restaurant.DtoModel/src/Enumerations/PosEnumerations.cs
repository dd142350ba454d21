namespace MellaFen.Restaurant.Common.Enumerations
{
    /// <summary>
    /// 销售方式：销售或退货
    /// </summary>
    public enum PosSaleWay
    {
        Sale,
        Return
    }

    /// <summary>
    /// 折扣方式：无折扣、会员类别折扣或收银员授权折扣
    /// </summary>
    public enum PosDiscountType
    {
        None,
        Member,
        Cashier
    }

    /// <summary>
    /// 付款标志：付款或退款
    /// </summary>
    public enum PosPayFlag
    {
        Pay,
        Refund
    }

    /// <summary>
    /// 类别所属：商品类别或口味类别
    /// </summary>
    public enum CategoryType
    {
        Item,
        Flavor
    }

    /// <summary>
    /// 商品类型：普通商品或套餐
    /// </summary>
    public enum ItemItemType
    {
        Normal,
        Package
    }

    /// <summary>
    /// 收银员在收银端的权限：无、打折、退货
    /// </summary>
    public enum PosOperatorGrant
    {
        None,
        Discount,
        Return
    }
}
