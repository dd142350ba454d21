/*
 * Shapes for a cashier report. CashierReport gives the branch, cashier and time span as strings,
 * plus a count and a list of PaymentSummery, each grouping PaymentTotal rows.
 * CashierReportResponse returns it.
 */
using System.Collections.Generic;

namespace MellaFen.Restaurant.DtoModel.Entities
{
    /// <summary>
    /// Flat per-payment row; PayFlag and SaleWay are raw bytes here, not the enums PaymentTotal
    /// uses.
    /// </summary>
    public class CashierReportSum : DtoEntityBase
    {
        public long PaymentId { set; get; }
        public string PaymentCode { set; get; }
        public string PaymentName { set; get; }
        public int PayCount { set; get; }
        public byte PayFlag { set; get; }
        public byte SaleWay { set; get; }
        public decimal PayAmt { set; get; }
    }

    public class CashierReport : DtoEntityBase
    {
        public string BranchCode { set; get; }
        public string BranchName { set; get; }
        public string CashierCode { set; get; }
        public string CashierName { set; get; }
        public string ReportDate { set; get; }
        public string FirstTime { set; get; }
        public string EndTime { set; get; }
        public int Count { set; get; }
        public List<PaymentSummery> Summeries { set; get; }
    }
}
