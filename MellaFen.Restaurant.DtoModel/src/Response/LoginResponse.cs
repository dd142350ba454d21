/*
 * Login result on top of ApiResponse's Code and Message. It returns tenant key and code, login
 * code, validity, branch, time zone and operator details, with the operator's PosOperatorGrant and
 * discount limit. Many names match CloudRestClientUserContext's properties.
 */
using System;
using MellaFen.Restaurant.Common.Enumerations;

namespace MellaFen.Restaurant.DtoModel.Response
{
    public class LoginResponse : ApiResponse
    {
        public string TenantKey { set; get; }
        public string LoginCode { set; get; }
        public long TenantId { set; get; }
        public string TenantCode { set; get; }
        public string TenantName { set; get; }
        public string ValidDate { set; get; }
        /// <summary>
        /// Sent as its own bool, apart from the ValidDate string, and not derived from it here.
        /// </summary>
        public bool IsOutOfValidDate { set; get; }
        public long BranchId { set; get; }
        public string BranchCode { set; get; }
        public string BranchName { set; get; }
        public string TimeZone { set; get; }
        public long OperatorId { set; get; }
        public string OperatorCode { set; get; }
        public string OperatorName { set; get; }
        /// <summary>
        /// A string here, not a bool.
        /// </summary>
        public string IsCashier { set; get; }
        public PosOperatorGrant PosGrant { set; get; }
        public short DiscountLimit { set; get; }
    }
}
