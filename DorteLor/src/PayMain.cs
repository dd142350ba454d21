/*
 * Acts as the COM-visible entry point of a payment client. Main validates an EvmetorPayInfo
 * request, applies per-call settings taken from files beside the assembly and from static GParam
 * fields, then dispatches on interface_type to one handler or to the FrmMain dialog. Each network
 * handler builds a request body, posts it as JSON to a path on payinfo.server_ip at
 * GParam._evmetorPayPort through MU.HttpReq, and copies the deserialized EvmetorPayRetInfo into
 * the PayReturnToProduct that Main created and finally returns. State is shared through static
 * GParam fields and the ini file named by GParam.CfgIniFullName, so the handlers rely on Main
 * having run its setup first. Errors are caught inside each handler and turned into rt fields
 * rather than thrown back to the caller.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Diagnostics;//for use Debug
using System.Text;//for use StringBuilder
using System.Runtime.InteropServices;
using System.Security.Cryptography;

using Newtonsoft.Json;
using System.Net.NetworkInformation;//for NetworkInterface
using System.Net;
using System.Net.Sockets;
using System.Xml;
using AliV2CR;
using Ds.Hc.HsIni;
using EvmeTorPay;
using GalriNex;

namespace DorteLor
{
    /// <summary>
    /// Registers the class for COM with no automatic class interface, so COM clients reach it only
    /// through IPayMain; the fixed Guid is the class identity clients bind to, so changing it stops
    /// existing registrations from finding this class.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]//自动接口不产生，要创建用Type.InvokeMember()， Activator.CreateInstance() 等
    [Guid("C80BAA7C-0597-4723-8658-0B9A55EDA674")]
    [ComSourceInterfaces(typeof(IPayMain))]
    public class PayMain : IPayMain
    {
        /// <summary>
        /// Returns the same rt instance that every handler fills, so the caller always gets an
        /// object back, even after validation fails or an exception occurs; the outcome is read
        /// from tradeflag, code and msg, depending on the handler.
        /// </summary>
        public PayReturnToProduct Main(EvmetorPayInfo payinfo)
        {
            PayReturnToProduct rt = new PayReturnToProduct();
            try
            {
                // Sets web mode before the first log line so all later logging follows it; this
                // code only ever sets the flag to true, never back to false.
                if (payinfo != null && payinfo.is_web == 1)
                {
                    GLog._isWeb = true;
                }
                GLog.WLog("--------------------------------");
                // This is a process-wide limit on concurrent connections per host, and it is
                // reapplied on every call.
                System.Net.ServicePointManager.DefaultConnectionLimit = 2000;

                GLog.WLog("ValidParam before");
                // Validation runs before the proxy, override-file and ini setup, so a rejected
                // request changes no global state except the web flag and the connection limit set
                // above.
                if (!ValidParam(payinfo, rt))
                {
                    return rt;
                }
                GLog.WLog("ValidParam end");
                // The folder of this assembly, not the current directory, is the base for the
                // config file, the server override file and the ini file, so these must sit next
                // to the DLL.
                string appPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().ManifestModule.FullyQualifiedName);
                GLog.MyDocLog("apppath:" + appPath);
                GLog.WLog("apppath:" + appPath);

                // Reset to true on every call so that a false read during an earlier call does not
                // persist after the config file changes or disappears.
                GParam.proxy_usesystemdefault = true;
                //exReadOrgCfg
                if (true)
                {
                    string exeCfgFN = Path.Combine(appPath, "EvmetorPayCR.exe.config");
                    if (File.Exists(exeCfgFN))
                    {
                        try
                        {
                            XmlDocument doc = new XmlDocument();
                            doc.Load(exeCfgFN);
                            XmlNode proxyNode = doc.SelectSingleNode("configuration/system.net/defaultProxy/proxy");
                            // Only an explicit usesystemdefault value of "false", in any case and
                            // with surrounding spaces, turns the flag off; a missing node, a
                            // missing attribute or any other value keeps true.
                            if (proxyNode != null && proxyNode.Attributes["usesystemdefault"] != null && proxyNode.Attributes["usesystemdefault"].Value.Trim().ToLower() == "false")
                            {
                                GParam.proxy_usesystemdefault = false;
                                GLog.WLog("proxy_usesystemdefault false");
                            }
                        }
                        catch (Exception ex)
                        {
                            // A malformed or unreadable config file is only logged; the default of
                            // true stays and the call goes on.
                            GLog.WLog("读取exReadOrgCfg出错：" + ex);
                        }
                    }
                }
                //
                if (payinfo.interface_type == (int)InterfaceType.MCH_NAME)
                {
                    // These two types return before the branch defaults, the server override file
                    // and the timeout setup, so they use server_ip exactly as passed and whatever
                    // timeout values the globals already hold.
                    return GetMchName(payinfo, rt);
                }
                else if (payinfo.interface_type == 14)
                {
                    return WxAddDevConfig(payinfo, rt);
                }
                else
                {
                    // Stamps the caller's request with this assembly's file version before any
                    // handler builds its request model.
                    payinfo.payc_ver = GetAppVer();
                    //门店号为空的情况
                    if (string.IsNullOrEmpty(payinfo.branch_no))
                    {
                        payinfo.branch_no = "99";
                    }
                    if (string.IsNullOrEmpty(payinfo.softdog_id))
                    {
                        payinfo.softdog_id = "00000000";
                    }
                    // Only lengths above 2 override the global; 0, 1 or 2 leave the current
                    // GParam.RandomNoLen, which being static keeps the value set by an earlier
                    // call.
                    if (payinfo.RandomNoLen > 2)
                    {
                        GParam.RandomNoLen = payinfo.RandomNoLen;
                    }
                    // The passed server is logged only when, trimmed and lowercased, it differs
                    // from the built-in default host.
                    if (payinfo.server_ip.Trim().ToLower() != "payapi.vendor.example")
                    {
                        GLog.WLog("传入的server_ip:" + payinfo.server_ip);
                    }

                    //如果有文件 EvmetorPayReqIp.txt 里面是一个IP是临时指定IP
                    string reqipFname = "EvmetorPayReqIp.txt";
                    string reqipFpname = Path.Combine(appPath, reqipFname);
                    // When the override file exists, its whole trimmed text replaces server_ip; a
                    // file holding one line plus a trailing newline yields just that line. The
                    // original value was already logged above, so both appear in the log.
                    if (File.Exists(reqipFpname))
                    {
                        GLog.WLog("存在文件:" + reqipFname);
                        payinfo.server_ip = File.ReadAllText(reqipFpname).Trim();
                        GLog.WLog(" server_ip被改为:" + payinfo.server_ip);
                    }

                    //，记录传入参数
                    string BeginLogStr = "";
                    if (!string.IsNullOrEmpty(payinfo.out_trade_no))
                    {
                        BeginLogStr += " out_trade_no:" + payinfo.out_trade_no;
                    }
                    if (!string.IsNullOrEmpty(payinfo.total_amount))
                    {
                        BeginLogStr += " total_amount:" + payinfo.total_amount;
                    }
                    if (!string.IsNullOrEmpty(payinfo.refund_amount))
                    {
                        BeginLogStr += " refund_amount:" + payinfo.refund_amount;
                    }
                    if (!string.IsNullOrEmpty(payinfo.softdog_id))
                    {
                        BeginLogStr += " softdog_id:" + payinfo.softdog_id;
                    }
                    if (!string.IsNullOrEmpty(payinfo.branch_no))
                    {
                        BeginLogStr += " branch_no:" + payinfo.branch_no;
                    }
                    if (!string.IsNullOrEmpty(payinfo.evmetor_posid))
                    {
                        BeginLogStr += " evmetor_posid:" + payinfo.evmetor_posid;
                    }
                    if (!string.IsNullOrEmpty(payinfo.evmetor_oper_id))
                    {
                        BeginLogStr += " evmetor_oper_id:" + payinfo.evmetor_oper_id;
                    }
                    if (!string.IsNullOrEmpty(payinfo.flow_no))
                    {
                        BeginLogStr += " flow_no:" + payinfo.flow_no;
                    }
                    if (!string.IsNullOrEmpty(payinfo.lock_serial_no))
                    {
                        BeginLogStr += " lock_serial_no:" + payinfo.lock_serial_no;
                    }
                    if (payinfo.goods_detail != null)
                    {
                        BeginLogStr += " goods_detail count:" + payinfo.goods_detail.Count.ToString();
                    }
                    GLog.WLog("传入的:" + BeginLogStr);

                    //
                    GParam.EnableQueryOrderBtn = payinfo.EnableQueryOrderBtn.ToString();

                    // Must be set before any handler runs, because Precreate writes the channel
                    // back to this same ini path.
                    GParam.CfgIniFullName = Path.Combine(appPath, GParam.CfgIniName);
                    // Reads the channel that an earlier Precreate response stored in the ini file,
                    // so the timeouts chosen below follow the last reply from the server.
                    string evmetor_pay_channel = SIIniFile.GetLocalSysParam(GParam.IniSectionName, "evmetor_pay_channel", "", GParam.CfgIniFullName);
                    GParam.evmetor_pay_channel = evmetor_pay_channel;
                    // Worked cases: a stored channel of "IPS" sets both values to 63, any other
                    // non-empty channel sets both to 30, and an empty or missing entry leaves both
                    // globals untouched. httpTimeOut reaches the server only through the handlers
                    // that pass it to MU.HttpReq.
                    if (!string.IsNullOrEmpty(evmetor_pay_channel) && evmetor_pay_channel != "IPS")//不等于IPS的超时时间定为30,退款调vpos,或vpos多合一
                    {
                        GParam.CancelButtonEnableTrigger = 30;
                        GParam.httpTimeOut = 30;
                    }
                    else if (!string.IsNullOrEmpty(evmetor_pay_channel) && evmetor_pay_channel == "IPS")//IPS的超时时间定为63
                    {
                        GParam.CancelButtonEnableTrigger = 63;
                        GParam.httpTimeOut = 63;
                    }

                    if (payinfo.interface_type == (int)InterfaceType.CREATE_QR)
                    {
                        return Precreate(payinfo, rt);
                    }
                    else if (payinfo.interface_type == (int)InterfaceType.QUERY_ORDER)
                    {
                        return OrderQuery(payinfo, rt);
                    }
                    else if (payinfo.interface_type == 6)
                    {
                        return BarcodePay(payinfo, rt);
                    }
                    else if (payinfo.interface_type == 5)
                    {
                        return OrderCancel(payinfo, rt);
                    }
                    else if (payinfo.interface_type == 9)
                    {
                        return OrderClose(payinfo, rt);
                    }
                    else if (payinfo.interface_type == 10)
                    {
                        return QrOrder(payinfo, rt);
                    }
                    else if (payinfo.interface_type == 11)
                    {
                        return RefundNoUI(payinfo, rt);
                    }
                    else if (payinfo.interface_type == 12)
                    {
                        return WxGzhPay(payinfo, rt);
                    }
                    else if (payinfo.interface_type == 13)
                    {
                        return RefundQuery(payinfo, rt);
                    }
                    else
                    {
                        // Any interface_type not matched above opens the modal FrmMain with
                        // payinfo and rt; ShowDialog blocks until the form closes, and Main then
                        // returns rt, so the form reports its result through that object.
                        Application.EnableVisualStyles();
                        FrmMain frm = new FrmMain(payinfo, rt);
                        frm.ShowDialog();
                    }
                }//exReadOrgCfg
            }
            catch (Exception ex)
            {
                // Only msg is set here; tradeflag keeps whatever value it had when the exception
                // occurred.
                GLog.WLog("main ex:" + ex.Message);
                rt.msg = ex.Message;
            }
            // Every path that falls through to here logs a non-empty message once, including
            // messages copied from server replies.
            if (!string.IsNullOrEmpty(rt.msg))
            {
                GLog.WLog("RT.msg:" + rt.msg);
            }
            return rt;
        }

        /// <summary>
        /// Returns false at the first rule that fails, so only one message is reported per call;
        /// the order of the checks decides which one the caller sees.
        /// </summary>
        private bool ValidParam(EvmetorPayInfo payinfo, PayReturnToProduct rt)
        {
            bool is_web = false;
            // Web mode decides whether a failure is reported through rt.msg or through a message
            // box.
            if (payinfo != null && payinfo.is_web == 1)
            {
                is_web = true;
            }
            // A null payinfo leaves is_web false, so this case always shows a message box and
            // leaves rt.msg empty.
            if (payinfo == null)
            {
                if (is_web)
                {
                    rt.msg = "主参数不能为null";
                }
                else
                {
                    MessageBox.Show("主参数不能为null");
                }
                return false;
            }
            // In this first group of checks, desktop mode only shows a box and leaves rt.msg
            // empty; from the amount decryption onward, most checks set rt.msg in both modes and
            // add the box only for desktop.
            if (string.IsNullOrEmpty(payinfo.SwfitpassMchNo))
            {
                if (is_web)
                {
                    rt.msg = "SwfitpassMchNo不能为空！";
                }
                else
                {
                    MessageBox.Show("SwfitpassMchNo不能为空！");
                }
                return false;
            }
            if (string.IsNullOrEmpty(payinfo.mch_pri_key))
            {
                if (is_web)
                {
                    rt.msg = "mch_pri_key不能为空！";
                }
                else
                {
                    MessageBox.Show("mch_pri_key不能为空！");
                }
                return false;
            }
            if (string.IsNullOrEmpty(payinfo.plat_pub_key))
            {
                if (is_web)
                {
                    rt.msg = "plat_pub_key不能为空！";
                }
                else
                {
                    MessageBox.Show("plat_pub_key不能为空！");
                }
                return false;
            }

            // The decrypted value replaces total_amount before the amount check further down, so a
            // request carrying only the encrypted form still passes that check; any decryption
            // exception rejects the request.
            if (!string.IsNullOrEmpty(payinfo.total_amount_enc))
            {
                try
                {
                    payinfo.total_amount = DllChecker.RSADecrypt(payinfo.total_amount_enc);
                    GLog.WLog("金额_enc处理");
                }
                catch (Exception)
                {
                    rt.msg = "金额_enc处理错误！";
                    if (!is_web)
                    {
                        MessageBox.Show(rt.msg);
                    }
                    return false;
                }
            }

            // For PAY_BAR_CODE, the LibBarcodePay.dll beside this assembly must exist and its MD5
            // digest must match one of the listed uppercase hex strings. GetMd5Hash returns an
            // empty string when the file cannot be read, so an unreadable file is also rejected;
            // shipping a changed DLL requires adding its digest to this list.
            if (payinfo.interface_type == (int)InterfaceType.PAY_BAR_CODE)
            {
                string appPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().ManifestModule.FullyQualifiedName);
                string dllFullName = Path.Combine(appPath, "LibBarcodePay.dll");
                if (!File.Exists(dllFullName))
                {
                    rt.msg = "不存在Lib DLL文件！";
                    if (!is_web)
                    {
                        MessageBox.Show(rt.msg);
                    }
                    return false;
                }
                List<string> dlllist = new List<string>();
                dlllist.Add("3238BEB3011F2412E02190D7A779C927");
                dlllist.Add("F88D3BEC9B60FABFD409F0A3F6A6F4C9");
                dlllist.Add("CCE950A950296AA046F1A80FFA5DE37E");
                string md5str = GetMd5Hash(dllFullName);
                if (!dlllist.Contains(md5str))
                {
                    rt.msg = "Lib DLL非法！";
                    if (!is_web)
                    {
                        MessageBox.Show(rt.msg);
                    }
                    return false;
                }
            }

            // Merchant-name lookups need only the mandatory fields checked above and skip every
            // trade rule below.
            if (payinfo.interface_type == (int)InterfaceType.MCH_NAME)
            {
                return true;
            }
            else if (payinfo.interface_type == 14)
            {
                // For type 14, path and appid are mutually exclusive, and at least one of path,
                // appid and subscribeAppid must be given. Example: path set with appid empty
                // passes, both set fails, all three empty fails. The early return skips the server
                // and trade checks below.
                if (!string.IsNullOrEmpty(payinfo.path) && !string.IsNullOrEmpty(payinfo.appid))
                {
                    rt.msg = "path和appid不能同时请求！";
                    if (!is_web)
                    {
                        MessageBox.Show(rt.msg);
                    }
                    return false;
                }
                if (string.IsNullOrEmpty(payinfo.path) && string.IsNullOrEmpty(payinfo.appid) && string.IsNullOrEmpty(payinfo.subscribeAppid))
                {
                    rt.msg = "path,appid,subscribeAppid不能同时为空！";
                    if (!is_web)
                    {
                        MessageBox.Show(rt.msg);
                    }
                    return false;
                }
                return true;
            }

            // From here on the rules apply to every trade type that reaches this point.
            if (string.IsNullOrEmpty(payinfo.server_ip))
            {
                if (is_web)
                {
                    rt.msg = "server_ip不能为空";
                }
                else
                {
                    MessageBox.Show("server_ip不能为空");
                }
                return false;
            }
            if (string.IsNullOrEmpty(payinfo.app_name))
            {
                if (is_web)
                {
                    rt.msg = "app_name 产品简称不能为空";
                }
                else
                {
                    MessageBox.Show("app_name 产品简称不能为空");
                }
                return false;
            }
            if (string.IsNullOrEmpty(payinfo.softdog_id))
            {
                if (is_web)
                {
                    rt.msg = "softdog_id 锁号不能为空，取不到请传8个0。‘00000000’";
                }
                else
                {
                    MessageBox.Show("softdog_id 锁号不能为空，取不到请传8个0。‘00000000’");
                }
                return false;
            }
            if (string.IsNullOrEmpty(payinfo.flow_no))
            {
                if (is_web)
                {
                    rt.msg = "flow_no 流水号不能为空";
                }
                else
                {
                    MessageBox.Show("flow_no 流水号不能为空");
                }
                return false;
            }
            if (string.IsNullOrEmpty(payinfo.branch_no))
            {
                if (is_web)
                {
                    rt.msg = "branch_no 门店号(机构号)不能为空";
                }
                else
                {
                    MessageBox.Show("branch_no 门店号(机构号)不能为空");
                }
                return false;
            }
            // For these types the amount, as converted by TryDec, must be above zero; for example
            // "0.00" or an empty amount is rejected.
            if (payinfo.interface_type == (int)InterfaceType.PAY_BAR_CODE || payinfo.interface_type == (int)InterfaceType.REFUND || payinfo.interface_type == 11 || payinfo.interface_type == (int)InterfaceType.CREATE_QR || payinfo.interface_type == (int)InterfaceType.QUERY_ORDER)
            {
                if (payinfo.total_amount.TryDec() <= 0)
                {
                    if (is_web)
                    {
                        rt.msg = "total_amount不能为0";
                    }
                    else
                    {
                        MessageBox.Show("total_amount不能为0");
                    }
                    return false;
                }
            }
            // Refund-style calls and order queries must identify the original trade by its time
            // and pay way.
            if (payinfo.interface_type == (int)InterfaceType.REFUND || payinfo.interface_type == 11 || payinfo.interface_type == (int)InterfaceType.QUERY_ORDER)
            {
                if (string.IsNullOrEmpty(payinfo.OrgTradeTime) || string.IsNullOrEmpty(payinfo.pay_way))
                {
                    if (is_web)
                    {
                        rt.msg = "OrgTradeTime,pay_way不能为空";
                    }
                    else
                    {
                        MessageBox.Show("OrgTradeTime,pay_way不能为空！");
                    }
                    return false;
                }
            }
            // Only emptiness is checked; the prefix named in the message is not enforced here.
            if (string.IsNullOrEmpty(payinfo.order_title))
            {
                if (is_web)
                {
                    rt.msg = "订单标题不能为空，以'条码支付-'开头";
                }
                else
                {
                    MessageBox.Show("  订单标题不能为空，以'条码支付-'开头");
                }
                return false;
            }
            if (string.IsNullOrEmpty(payinfo.branch_name))
            {
                if (is_web)
                {
                    rt.msg = "门店名称branch_name不能为空！";
                }
                else
                {
                    MessageBox.Show("  门店名称branch_name不能为空！");
                }
                return false;
            }
            if (string.IsNullOrEmpty(payinfo.evmetor_posid))
            {
                if (is_web)
                {
                    rt.msg = "evmetor_posid不能为空！";
                }
                else
                {
                    MessageBox.Show("  evmetor_posid不能为空！");
                }
                return false;
            }
            if (string.IsNullOrEmpty(payinfo.evmetor_oper_id))
            {
                if (is_web)
                {
                    rt.msg = "操作员ID,evmetor_oper_id不能为空！";
                }
                else
                {
                    MessageBox.Show("  操作员ID,evmetor_oper_id不能为空！");
                }
                return false;
            }
            if (string.IsNullOrEmpty(payinfo.evmetor_oper_name))
            {
                if (is_web)
                {
                    rt.msg = "操作员姓名，evmetor_oper_name不能为空！";
                }
                else
                {
                    MessageBox.Show("  操作员姓名，evmetor_oper_name不能为空！");
                }
                return false;
            }
            if (payinfo.interface_type == (int)InterfaceType.CREATE_QR || payinfo.interface_type == (int)InterfaceType.QUERY_ORDER)
            {
                if (string.IsNullOrEmpty(payinfo.pay_way))
                {
                    if (is_web)
                    {
                        rt.msg = "pay_way不能为空！";
                    }
                    else
                    {
                        MessageBox.Show("  pay_way不能为空！");
                    }
                    return false;
                }
                // The comparison uppercases the input against the enum names, so "wx" and "Ali"
                // are accepted, while any other value, such as a card code, is rejected.
                if (payinfo.pay_way.ToUpper() != EvmetorMobilePayWay.ALI.ToString() && payinfo.pay_way.ToUpper() != EvmetorMobilePayWay.WX.ToString())
                {
                    if (is_web)
                    {
                        rt.msg = "pay_way值必须为WX或ALI！";
                    }
                    else
                    {
                        MessageBox.Show("  pay_way值必须为WX或ALI！");
                    }
                    return false;
                }
            }
            if (payinfo.interface_type == (int)InterfaceType.QUERY_ORDER)
            {
                // Either the merchant order number or the platform trade number is enough to
                // query.
                if (string.IsNullOrEmpty(payinfo.out_trade_no) && string.IsNullOrEmpty(payinfo.trade_no))
                {
                    if (is_web)
                    {
                        rt.msg = "out_trade_no和trade_no不能同时为空！";
                    }
                    else
                    {
                        MessageBox.Show("out_trade_no和trade_no不能同时为空！");
                    }
                    return false;
                }
            }
            // Type 6 needs the code scanned from the customer.
            if (payinfo.interface_type == 6)
            {
                if (string.IsNullOrEmpty(payinfo.auth_code))
                {
                    if (is_web)
                    {
                        rt.msg = "auth_code不能为空！";
                    }
                    else
                    {
                        MessageBox.Show("  auth_code不能为空！");
                    }
                    return false;
                }
            }
            // Types 5 and 9 act on an existing order, so they need the merchant order number that
            // created it.
            if (payinfo.interface_type == 5 || payinfo.interface_type == 9)
            {
                if (string.IsNullOrEmpty(payinfo.out_trade_no))
                {
                    if (is_web)
                    {
                        rt.msg = "out_trade_no不能为空！";
                    }
                    else
                    {
                        MessageBox.Show("out_trade_no不能为空！");
                    }
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 获取软件版本
        /// </summary>
        /// <returns></returns>
        public static string GetAppVer()
        {
            string ret = "1.0.0.0";
            try
            {
                object[] objs = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyFileVersionAttribute), false);
                if (objs.Length > 0)
                {
                    ret = ((AssemblyFileVersionAttribute)objs[0]).Version;
                }
            }
            catch { }
            return ret;
        }

        /// <summary>
        /// Returns int flags so COM callers get a plain status. A null payinfo gives FAIL, the list
        /// is created on first use, each value is trimmed, and duplicates are appended as new
        /// lines; a null argument throws from Trim, and nothing here catches it.
        /// </summary>
        public int AddGoodsDetail(EvmetorPayInfo payinfo, string goods_id, string goods_name, string quantity, string price)
        {
            if (payinfo == null)
            {
                return (int)ResultFlag.FAIL;
            }
            if (payinfo.goods_detail == null)
            {
                payinfo.goods_detail = new List<goods_detail>();
            }
            payinfo.goods_detail.Add(new goods_detail
                                        {
                                            goods_id = goods_id.Trim(),
                                            goods_name = goods_name.Trim(),
                                            quantity = quantity.Trim(),
                                            price = price.Trim(),
                                        });
            return (int)ResultFlag.SUCCESS;
        }

        public PayReturnToProduct GetMchName(EvmetorPayInfo payinfo, PayReturnToProduct rt)
        {
            try
            {
                // The timestamp is rendered in UTC+8, then joined with GParam._spay_sp and
                // evmetor_pay_id to form the plaintext that RsaHelper encrypts.
                string sysTimeGMT8 = MU.ToUtcPlus8(DateTime.Now).ToString("yyyy-MM-dd HH:mm:ss");
                MchInfoIn mi = new MchInfoIn();
                string strEnc = sysTimeGMT8 + GParam._spay_sp + payinfo.evmetor_pay_id;
                StringBuilder strbuilder = new StringBuilder(2000);
                // GetVer writes into the builder and its text is captured before the same builder
                // is handed to GetEnc, so the version and the encrypted data are taken as two
                // separate strings; 2000 is passed as the size alongside the builder.
                RsaHelper.GetVer(strbuilder, 2000);
                mi.version = strbuilder.ToString();
                RsaHelper.GetEnc(strEnc, strbuilder, 2000);
                mi.request_data = strbuilder.ToString();

                GLog.WLog("GetMchName");
                string jsonstr = Newtonsoft.Json.JsonConvert.SerializeObject(mi);
                string url = "http://mchinfo.vendor.example:18110/api/mchinfo";
                // Goes to a fixed host rather than payinfo.server_ip and passes 10 in the same
                // argument slot that other handlers fill with GParam.httpTimeOut.
                string strRet = MU.HttpReq(url, jsonstr, 10);
                GLog.WLog("GetMchName结束：" + strRet);
                MchInfoOut mo = Newtonsoft.Json.JsonConvert.DeserializeObject<MchInfoOut>(strRet);
                // Success requires a non-empty merchant_name; a reply without one gives FAIL,
                // while a network or parse exception gives ERROR.
                if (mo != null && !string.IsNullOrEmpty(mo.merchant_name))
                {
                    rt.merchant_name = mo.merchant_name;
                    rt.evmetor_pay_channel = mo.evmetor_pay_channel;
                    rt.tradeflag = (int)PayResultFlag.SUCCESS;
                }
                else
                {
                    rt.tradeflag = (int)PayResultFlag.FAIL;
                }
            }
            catch (Exception ex)
            {
                GLog.WLog("GetMchName结束：" + ex.Message);
                rt.tradeflag = (int)PayResultFlag.ERROR;
            }
            return rt;
        }

        /// <summary>
        /// Always generates a new out_trade_no and, unlike the other create handlers, ignores
        /// cust_out_trade_no; the number is put in rt before the request so the caller has it even
        /// when the request fails.
        /// </summary>
        public PayReturnToProduct Precreate(EvmetorPayInfo payinfo, PayReturnToProduct rt)
        {
            try
            {
                payinfo.out_trade_no = EvmetorPayUtil.MakeOutTradeNo(payinfo);
                rt.out_trade_no = payinfo.out_trade_no;
                EvmetorPayInfo InPayToEvmetor = EvmetorPayUtil.MakeModel(payinfo);

                GLog.WLog("创建二维码开始");
                string jsonstr = Newtonsoft.Json.JsonConvert.SerializeObject(InPayToEvmetor);
                string url = "http://" + payinfo.server_ip + ":" + GParam._evmetorPayPort + "/sisspay/tradeprecreate";
                string retSs = MU.HttpReq(url, jsonstr);
                GLog.WLog("创建二维码结束：" + retSs);
                EvmetorWxpayWCF.EvmetorPayRetInfo RetEvmetorInfo = null;
                try
                {
                    RetEvmetorInfo = Newtonsoft.Json.JsonConvert.DeserializeObject<EvmetorWxpayWCF.EvmetorPayRetInfo>(retSs);
                    // Whenever the reply carries a non-blank channel, it is cached in GParam and
                    // written to the ini file, even if the trade code is not SUCCESS; Main reads
                    // it on the next call to pick the timeouts, and a failed write is only logged.
                    if (RetEvmetorInfo != null && !string.IsNullOrEmpty(RetEvmetorInfo.evmetor_pay_channel) && !string.IsNullOrEmpty(RetEvmetorInfo.evmetor_pay_channel.Trim()))
                    {
                        try
                        {
                            GParam.evmetor_pay_channel = RetEvmetorInfo.evmetor_pay_channel;
                            SIIniFile.SetLocalSysParam(GParam.IniSectionName, "evmetor_pay_channel", RetEvmetorInfo.evmetor_pay_channel.Trim(), GParam.CfgIniFullName);
                        }
                        catch (Exception ex)
                        {
                            GLog.WLog("exWritePayWay:" + ex.Message);
                        }
                    }
                    // The reply code is uppercased and compared with the enum name; a reply with a
                    // null code throws here and is turned into ERROR by the inner catch.
                    if (RetEvmetorInfo != null && RetEvmetorInfo.code.ToUpper() == EvmetorPayReturnCode.SUCCESS.ToString())
                    {
                        rt.out_trade_no = payinfo.out_trade_no;
                        rt.qr_code = RetEvmetorInfo.qr_code;
                        string path = "";
                        // The QR image and the WriteLastOrderTxt call happen only on success, so a
                        // failed precreate leaves qr_code_img_full_name unset and writes nothing.
                        EvmetorPayUtil.GenQrCodeFromUrl(RetEvmetorInfo.qr_code, payinfo.out_trade_no, out path);
                        rt.qr_code_img_full_name = path;

                        rt.tradeflag = (int)PayResultFlag.SUCCESS;
                        FrmWaitEvmetor.WriteLastOrderTxt(payinfo);
                    }
                }
                catch (Exception ex)
                {
                    GLog.WLog("Precreate转换结果时出错:" + ex.Message);
                    rt.tradeflag = (int)PayResultFlag.ERROR;
                }
            }
            catch (Exception ex)
            {
                GLog.WLog("创建二维码时出错：" + ex.Message);
                rt.tradeflag = (int)PayResultFlag.ERROR;
            }
            return rt;
        }

        /// <summary>
        /// Sends the caller's existing order numbers without generating a new one; tradeflag
        /// reaches SUCCESS only for a paid trade.
        /// </summary>
        public PayReturnToProduct OrderQuery(EvmetorPayInfo payinfo, PayReturnToProduct rt)
        {
            try
            {
                bool is_web = false;
                // Web mode skips the local write-back of trade numbers further down.
                if (payinfo.is_web == 1)
                {
                    is_web = true;
                }
                EvmetorPayInfo InPayToEvmetor = EvmetorPayUtil.MakeModel(payinfo);

                GLog.WLog("查询开始");
                string jsonstr = Newtonsoft.Json.JsonConvert.SerializeObject(InPayToEvmetor);
                string url = "http://" + payinfo.server_ip + ":" + GParam._evmetorPayPort + "/sisspay/tradequery";
                string retSs = MU.HttpReq(url, jsonstr);
                GLog.WLog("查询结束：" + retSs);
                EvmetorWxpayWCF.EvmetorPayRetInfo RetEvmetorInfo = null;
                try
                {
                    RetEvmetorInfo = Newtonsoft.Json.JsonConvert.DeserializeObject<EvmetorWxpayWCF.EvmetorPayRetInfo>(retSs);
                    if (RetEvmetorInfo != null)
                    {
                        // code and msg are copied whatever the reply code is, so callers see the
                        // server's reason even when the query does not succeed.
                        rt.code = RetEvmetorInfo.code;
                        rt.msg = RetEvmetorInfo.msg;
                    }
                    if (RetEvmetorInfo != null && RetEvmetorInfo.code.ToUpper() == EvmetorPayReturnCode.SUCCESS.ToString())
                    {
                        if (!string.IsNullOrEmpty(RetEvmetorInfo.trade_status) && !string.IsNullOrEmpty(RetEvmetorInfo.trade_status.Trim()))
                        {
                            // The status is trimmed and uppercased before comparison and stored in
                            // rt for every successful reply.
                            string trade_status = RetEvmetorInfo.trade_status.Trim().ToUpper();
                            rt.trade_status = trade_status;
                            // Only TRADE_SUCCESS fills the trade details and sets SUCCESS; any
                            // other status is reported through trade_status alone, and tradeflag
                            // keeps the value PayReturnToProduct started with.
                            if (trade_status == EvmetorPayTradeStatus.TRADE_SUCCESS.ToString())
                            {
                                // Each field is copied only when the reply has a non-empty value,
                                // so a blank field never overwrites what rt already holds.
                                if (!string.IsNullOrEmpty(RetEvmetorInfo.trade_no))
                                {
                                    rt.trade_no = RetEvmetorInfo.trade_no;
                                }
                                if (!string.IsNullOrEmpty(RetEvmetorInfo.out_trade_no))
                                {
                                    rt.out_trade_no = RetEvmetorInfo.out_trade_no;
                                }
                                if (!string.IsNullOrEmpty(RetEvmetorInfo.total_amount))
                                {
                                    rt.total_amount = RetEvmetorInfo.total_amount.TryDec();
                                }
                                if (!string.IsNullOrEmpty(RetEvmetorInfo.pay_way))
                                {
                                    rt.mobile_pay_way = RetEvmetorInfo.pay_way;
                                }
                                if (!string.IsNullOrEmpty(RetEvmetorInfo.third_trade_no))
                                {
                                    rt.third_trade_no = RetEvmetorInfo.third_trade_no;
                                }
                                if (!string.IsNullOrEmpty(RetEvmetorInfo.attach))
                                {
                                    rt.attach = RetEvmetorInfo.attach;
                                }
                                if (!string.IsNullOrEmpty(RetEvmetorInfo.trade_time))
                                {
                                    rt.OrgTradeTime = RetEvmetorInfo.trade_time;
                                }
                                // The write-back to local storage runs only for desktop callers,
                                // using the numbers from the reply.
                                if (!is_web)
                                {
                                    EvmetorPayUtil.WriteBackTradeNo(RetEvmetorInfo.out_trade_no, RetEvmetorInfo.trade_no);
                                }
                                rt.tradeflag = (int)PayResultFlag.SUCCESS;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    GLog.WLog("OrderQuery转换结果时出错:" + ex.Message);
                    rt.tradeflag = (int)PayResultFlag.ERROR;
                }
            }
            catch (Exception ex)
            {
                GLog.WLog("OrderQuery时出错：" + ex.Message);
                rt.tradeflag = (int)PayResultFlag.ERROR;
            }
            return rt;
        }

        /// <summary>
        /// Outcome is reported through rt.code and rt.msg only; tradeflag is never set by this
        /// handler, so callers must check code.
        /// </summary>
        public PayReturnToProduct BarcodePay(EvmetorPayInfo payinfo, PayReturnToProduct rt)
        {
            try
            {
                // A cust_out_trade_no of exactly "1" keeps the caller's out_trade_no; any other
                // value, including null, replaces it with a generated number.
                if ("1" != payinfo.cust_out_trade_no)
                {
                    payinfo.out_trade_no = EvmetorPayUtil.MakeOutTradeNo(payinfo);
                }
                EvmetorPayInfo InPayToEvmetor = EvmetorPayUtil.MakeModel(payinfo);
                rt.out_trade_no = payinfo.out_trade_no;
                // The pay way is derived from the auth code before the request, so it is set even
                // if the call fails; a parsed reply then overwrites it with the reply's pay_way,
                // even when that is empty.
                rt.mobile_pay_way = EvmetorPayUtil.MobilePayWay(payinfo.auth_code);

                GLog.WLog("创建条码支付开始");
                string jsonstr = Newtonsoft.Json.JsonConvert.SerializeObject(InPayToEvmetor);
                string url = "http://" + payinfo.server_ip + ":" + GParam._evmetorPayPort + "/sisspay/tradepay";
                // Uses GParam.httpTimeOut, so the channel-based 30 or 63 chosen in Main applies to
                // this call.
                string retSs = MU.HttpReq(url, jsonstr, GParam.httpTimeOut);
                GLog.WLog("创建条码支付结束：" + retSs);
                EvmetorWxpayWCF.EvmetorPayRetInfo RetEvmetorInfo = null;
                try
                {
                    RetEvmetorInfo = Newtonsoft.Json.JsonConvert.DeserializeObject<EvmetorWxpayWCF.EvmetorPayRetInfo>(retSs);
                    if (RetEvmetorInfo != null)
                    {
                        rt.code = RetEvmetorInfo.code;
                        rt.msg = RetEvmetorInfo.msg;
                        rt.mobile_pay_way = RetEvmetorInfo.pay_way;
                        rt.out_trade_no = payinfo.out_trade_no;
                        // When the reply omits the amount, the request amount is reported instead,
                        // through the same TryDec conversion.
                        if (!string.IsNullOrEmpty(RetEvmetorInfo.total_amount))
                        {
                            rt.total_amount = RetEvmetorInfo.total_amount.TryDec();
                        }
                        else
                        {
                            rt.total_amount = payinfo.total_amount.TryDec();
                        }
                        // Without a trade time in the reply, the local clock converted to UTC+8 is
                        // used, in the same format as the other timestamps here.
                        if (!string.IsNullOrEmpty(RetEvmetorInfo.trade_time))
                        {
                            rt.OrgTradeTime = RetEvmetorInfo.trade_time;
                        }
                        else
                        {
                            rt.OrgTradeTime = MU.ToUtcPlus8(DateTime.Now).ToString("yyyy-MM-dd HH:mm:ss");
                        }
                        rt.trade_no = RetEvmetorInfo.trade_no;
                    }
                }
                catch (Exception ex)
                {
                    GLog.WLog("转换结果时出错:" + ex.Message);
                    // Parse and transport failures both report a FAIL code together with the
                    // exception message, keeping the result shape the same as a declined payment.
                    rt.code = EvmetorPayReturnCode.FAIL.ToString();
                    rt.msg = ex.Message;
                }
            }
            catch (Exception ex)
            {
                GLog.WLog("创建条码支付时出错：" + ex.Message);
                rt.code = EvmetorPayReturnCode.FAIL.ToString();
                rt.msg = ex.Message;
            }
            return rt;
        }

        /// <summary>
        /// Sends the existing order to the cancel endpoint; SUCCESS is set only for a SUCCESS reply
        /// code, and other codes come back only through code and msg.
        /// </summary>
        public PayReturnToProduct OrderCancel(EvmetorPayInfo payinfo, PayReturnToProduct rt)
        {
            try
            {
                EvmetorPayInfo InPayToEvmetor = EvmetorPayUtil.MakeModel(payinfo);
                GLog.WLog("撤销订单 s");
                string jsonstr = Newtonsoft.Json.JsonConvert.SerializeObject(InPayToEvmetor);
                string url = "http://" + payinfo.server_ip + ":" + GParam._evmetorPayPort + "/sisspay/tradecancel";
                string retSs = MU.HttpReq(url, jsonstr);
                GLog.WLog("撤销订单 e：" + retSs);
                EvmetorWxpayWCF.EvmetorPayRetInfo RetEvmetorInfo = null;
                try
                {
                    RetEvmetorInfo = Newtonsoft.Json.JsonConvert.DeserializeObject<EvmetorWxpayWCF.EvmetorPayRetInfo>(retSs);
                    if (RetEvmetorInfo != null)
                    {
                        rt.code = RetEvmetorInfo.code;
                        rt.msg = RetEvmetorInfo.msg;
                    }
                    if (RetEvmetorInfo != null && RetEvmetorInfo.code.ToUpper() == EvmetorPayReturnCode.SUCCESS.ToString())
                    {
                        rt.tradeflag = (int)PayResultFlag.SUCCESS;
                    }
                }
                catch (Exception ex)
                {
                    GLog.WLog("OrderCancel转换结果时出错:" + ex.Message);
                    rt.tradeflag = (int)PayResultFlag.ERROR;
                }
            }
            catch (Exception ex)
            {
                GLog.WLog("OrderCancel时出错：" + ex.Message);
                rt.tradeflag = (int)PayResultFlag.ERROR;
            }
            return rt;
        }

        /// <summary>
        /// Same request and result pattern as OrderCancel, against the close endpoint.
        /// </summary>
        public PayReturnToProduct OrderClose(EvmetorPayInfo payinfo, PayReturnToProduct rt)
        {
            try
            {
                EvmetorPayInfo InPayToEvmetor = EvmetorPayUtil.MakeModel(payinfo);
                GLog.WLog("关闭订单 s");
                string jsonstr = Newtonsoft.Json.JsonConvert.SerializeObject(InPayToEvmetor);
                string url = "http://" + payinfo.server_ip + ":" + GParam._evmetorPayPort + "/sisspay/tradeclose";
                string retSs = MU.HttpReq(url, jsonstr);
                GLog.WLog("关闭订单 e：" + retSs);
                EvmetorWxpayWCF.EvmetorPayRetInfo RetEvmetorInfo = null;
                try
                {
                    RetEvmetorInfo = Newtonsoft.Json.JsonConvert.DeserializeObject<EvmetorWxpayWCF.EvmetorPayRetInfo>(retSs);
                    if (RetEvmetorInfo != null)
                    {
                        rt.code = RetEvmetorInfo.code;
                        rt.msg = RetEvmetorInfo.msg;
                    }
                    if (RetEvmetorInfo != null && RetEvmetorInfo.code.ToUpper() == EvmetorPayReturnCode.SUCCESS.ToString())
                    {
                        rt.tradeflag = (int)PayResultFlag.SUCCESS;
                    }
                }
                catch (Exception ex)
                {
                    GLog.WLog("关闭订单 转换结果时出错:" + ex.Message);
                    rt.tradeflag = (int)PayResultFlag.ERROR;
                }
            }
            catch (Exception ex)
            {
                GLog.WLog("关闭订单 时出错：" + ex.Message);
                rt.tradeflag = (int)PayResultFlag.ERROR;
            }
            return rt;
        }

        /// <summary>
        /// A cust_out_trade_no of exactly "1" keeps the caller's number; otherwise a new one is
        /// generated and logged before the request.
        /// </summary>
        public PayReturnToProduct QrOrder(EvmetorPayInfo payinfo, PayReturnToProduct rt)
        {
            try
            {
                bool is_web = false;
                if (payinfo.is_web == 1)
                {
                    is_web = true;
                }
                if ("1" != payinfo.cust_out_trade_no)
                {
                    payinfo.out_trade_no = EvmetorPayUtil.MakeOutTradeNo(payinfo);
                }
                GLog.WLog("商户单号:" + payinfo.out_trade_no);
                EvmetorPayInfo InPayToEvmetor = EvmetorPayUtil.MakeModel(payinfo);
                GLog.WLog("多合一二维码 s");
                string jsonstr = Newtonsoft.Json.JsonConvert.SerializeObject(InPayToEvmetor);
                string url = "http://" + payinfo.server_ip + ":" + GParam._evmetorPayPort + "/sisspay/tradeqr";
                string retSs = MU.HttpReq(url, jsonstr);
                GLog.WLog("多合一二维码 e：" + retSs);
                EvmetorWxpayWCF.EvmetorPayRetInfo RetEvmetorInfo = null;
                try
                {
                    RetEvmetorInfo = Newtonsoft.Json.JsonConvert.DeserializeObject<EvmetorWxpayWCF.EvmetorPayRetInfo>(retSs);
                    if (RetEvmetorInfo != null)
                    {
                        rt.code = RetEvmetorInfo.code;
                        rt.msg = RetEvmetorInfo.msg;
                    }
                    if (RetEvmetorInfo != null && RetEvmetorInfo.code.ToUpper() == EvmetorPayReturnCode.SUCCESS.ToString())
                    {
                        rt.out_trade_no = payinfo.out_trade_no;
                        rt.qr_code = RetEvmetorInfo.qr_code;
                        // Web callers get only the qr_code text; the image file and
                        // WriteLastOrderTxt are produced only for desktop callers.
                        if (!is_web)
                        {
                            string path = "";
                            EvmetorPayUtil.GenQrCodeFromUrl(RetEvmetorInfo.qr_code, payinfo.out_trade_no, out path);
                            rt.qr_code_img_full_name = path;
                            FrmWaitEvmetor.WriteLastOrderTxt(payinfo);
                        }
                        rt.tradeflag = (int)PayResultFlag.SUCCESS;
                    }
                }
                catch (Exception ex)
                {
                    // Unlike the trade handlers above, the exception text is also put in rt.msg,
                    // so the caller sees why ERROR was set.
                    rt.msg = "多合一二维码 转换结果时出错:" + ex.Message;
                    GLog.WLog("多合一二维码 转换结果时出错:" + ex.Message);
                    rt.tradeflag = (int)PayResultFlag.ERROR;
                }
            }
            catch (Exception ex)
            {
                rt.msg = "多合一二维码 时出错：" + ex.Message;
                GLog.WLog("多合一二维码 时出错：" + ex.Message);
                rt.tradeflag = (int)PayResultFlag.ERROR;
            }
            return rt;
        }

        /// <summary>
        /// A refund generates out_request_no, not out_trade_no, so out_trade_no keeps naming the
        /// original order; a cust_out_trade_no of "1" keeps the caller's request number.
        /// </summary>
        public PayReturnToProduct RefundNoUI(EvmetorPayInfo payinfo, PayReturnToProduct rt)
        {
            try
            {
                if ("1" != payinfo.cust_out_trade_no)
                {
                    payinfo.out_request_no = EvmetorPayUtil.MakeOutTradeNo(payinfo);
                }
                EvmetorPayInfo InPayToEvmetor = EvmetorPayUtil.MakeModel(payinfo);
                GLog.WLog("退款 s");
                string jsonstr = Newtonsoft.Json.JsonConvert.SerializeObject(InPayToEvmetor);
                string url = "http://" + payinfo.server_ip + ":" + GParam._evmetorPayPort + "/sisspay/traderefund";
                string retSs = MU.HttpReq(url, jsonstr);
                GLog.WLog("退款 e：" + retSs);
                EvmetorWxpayWCF.EvmetorPayRetInfo RetEvmetorInfo = null;
                try
                {
                    RetEvmetorInfo = Newtonsoft.Json.JsonConvert.DeserializeObject<EvmetorWxpayWCF.EvmetorPayRetInfo>(retSs);
                    if (RetEvmetorInfo != null)
                    {
                        rt.code = RetEvmetorInfo.code;
                        rt.msg = RetEvmetorInfo.msg;
                    }
                    if (RetEvmetorInfo != null && RetEvmetorInfo.code.ToUpper() == EvmetorPayReturnCode.SUCCESS.ToString())
                    {
                        // Prefers the order number from the reply and falls back to the caller's,
                        // so rt.out_trade_no is filled on every successful refund.
                        if (!string.IsNullOrEmpty(RetEvmetorInfo.out_trade_no))
                        {
                            rt.out_trade_no = RetEvmetorInfo.out_trade_no;
                        }
                        else
                        {
                            rt.out_trade_no = payinfo.out_trade_no;
                        }
                        if (!string.IsNullOrEmpty(RetEvmetorInfo.trade_no))
                        {
                            rt.trade_no = RetEvmetorInfo.trade_no;
                        }
                        rt.tradeflag = (int)PayResultFlag.SUCCESS;
                    }
                }
                catch (Exception ex)
                {
                    rt.msg = "退款 转换结果时出错:" + ex.Message;
                    GLog.WLog(rt.msg);
                    rt.tradeflag = (int)PayResultFlag.ERROR;
                }
            }
            catch (Exception ex)
            {
                rt.msg = "退款 时出错：" + ex.Message;
                GLog.WLog(rt.msg);
                rt.tradeflag = (int)PayResultFlag.ERROR;
            }
            return rt;
        }

        /// <summary>
        /// Like BarcodePay, the outcome is reported only through code and msg, and tradeflag is not
        /// set.
        /// </summary>
        public PayReturnToProduct WxGzhPay(EvmetorPayInfo payinfo, PayReturnToProduct rt)
        {
            try
            {
                if ("1" != payinfo.cust_out_trade_no)
                {
                    payinfo.out_trade_no = EvmetorPayUtil.MakeOutTradeNo(payinfo);
                }
                EvmetorPayInfo InPayToEvmetor = EvmetorPayUtil.MakeModel(payinfo);
                rt.out_trade_no = payinfo.out_trade_no;

                //去掉为null的空[]键值（当发现为null的时候被序列化为 不带引号的：null【为了防止不需要传入的参数]）
                JsonSerializerSettings jsetting = new JsonSerializerSettings();
                // Ignore drops every property equal to its type's default from the JSON, so null
                // strings vanish instead of being sent as null; it also drops zero numbers and
                // false flags, which the server then never receives.
                jsetting.DefaultValueHandling = DefaultValueHandling.Ignore;

                GLog.WLog("创建微信公众号支付开始");
                string jsonstr = Newtonsoft.Json.JsonConvert.SerializeObject(InPayToEvmetor, jsetting);
                string url = "http://" + payinfo.server_ip + ":" + GParam._evmetorPayPort + "/sisspay/TradeWxGzh";
                // Uses GParam.httpTimeOut, as BarcodePay does.
                string retSs = MU.HttpReq(url, jsonstr, GParam.httpTimeOut);
                GLog.WLog("创建微信公众号支付结束：" + retSs);
                EvmetorWxpayWCF.EvmetorPayRetInfo RetEvmetorInfo = null;
                try
                {
                    RetEvmetorInfo = Newtonsoft.Json.JsonConvert.DeserializeObject<EvmetorWxpayWCF.EvmetorPayRetInfo>(retSs);
                    if (RetEvmetorInfo != null)
                    {
                        rt.code = RetEvmetorInfo.code;
                        rt.msg = RetEvmetorInfo.msg;
                        rt.mobile_pay_way = RetEvmetorInfo.pay_way;
                        rt.out_trade_no = payinfo.out_trade_no;
                        if (!string.IsNullOrEmpty(RetEvmetorInfo.total_amount))
                        {
                            rt.total_amount = RetEvmetorInfo.total_amount.TryDec();
                        }
                        else
                        {
                            rt.total_amount = payinfo.total_amount.TryDec();
                        }
                        if (!string.IsNullOrEmpty(RetEvmetorInfo.trade_time))
                        {
                            rt.OrgTradeTime = RetEvmetorInfo.trade_time;
                        }
                        else
                        {
                            rt.OrgTradeTime = MU.ToUtcPlus8(DateTime.Now).ToString("yyyy-MM-dd HH:mm:ss");
                        }
                        rt.trade_no = RetEvmetorInfo.trade_no;
                        // The payment data for the client side is passed through unchanged from
                        // the reply.
                        rt.wft_pay_info = RetEvmetorInfo.wft_pay_info;
                    }
                }
                catch (Exception ex)
                {
                    GLog.WLog("转换结果时出错:" + ex.Message);
                    rt.code = EvmetorPayReturnCode.FAIL.ToString();
                    rt.msg = ex.Message;
                }
            }
            catch (Exception ex)
            {
                GLog.WLog("创建微信公众号支付时出错：" + ex.Message);
                rt.code = EvmetorPayReturnCode.FAIL.ToString();
                rt.msg = ex.Message;
            }
            return rt;
        }

        /// <summary>
        /// Queries by the existing numbers without generating any; success and fallbacks mirror
        /// RefundNoUI.
        /// </summary>
        public PayReturnToProduct RefundQuery(EvmetorPayInfo payinfo, PayReturnToProduct rt)
        {
            try
            {
                EvmetorPayInfo InPayToEvmetor = EvmetorPayUtil.MakeModel(payinfo);
                GLog.WLog("退款查询 s");
                string jsonstr = Newtonsoft.Json.JsonConvert.SerializeObject(InPayToEvmetor);
                string url = "http://" + payinfo.server_ip + ":" + GParam._evmetorPayPort + "/sisspay/traderefundQuery";
                string retSs = MU.HttpReq(url, jsonstr);
                GLog.WLog("退款查询 e：" + retSs);
                EvmetorWxpayWCF.EvmetorPayRetInfo RetEvmetorInfo = null;
                try
                {
                    RetEvmetorInfo = Newtonsoft.Json.JsonConvert.DeserializeObject<EvmetorWxpayWCF.EvmetorPayRetInfo>(retSs);
                    if (RetEvmetorInfo != null)
                    {
                        rt.code = RetEvmetorInfo.code;
                        rt.msg = RetEvmetorInfo.msg;
                    }
                    if (RetEvmetorInfo != null && RetEvmetorInfo.code.ToUpper() == EvmetorPayReturnCode.SUCCESS.ToString())
                    {
                        if (!string.IsNullOrEmpty(RetEvmetorInfo.out_trade_no))
                        {
                            rt.out_trade_no = RetEvmetorInfo.out_trade_no;
                        }
                        else
                        {
                            rt.out_trade_no = payinfo.out_trade_no;
                        }
                        if (!string.IsNullOrEmpty(RetEvmetorInfo.trade_no))
                        {
                            rt.trade_no = RetEvmetorInfo.trade_no;
                        }
                        rt.tradeflag = (int)PayResultFlag.SUCCESS;
                    }
                }
                catch (Exception ex)
                {
                    rt.msg = "退款 转换结果时出错:" + ex.Message;
                    GLog.WLog(rt.msg);
                    rt.tradeflag = (int)PayResultFlag.ERROR;
                }
            }
            catch (Exception ex)
            {
                rt.msg = "退款 时出错：" + ex.Message;
                GLog.WLog(rt.msg);
                rt.tradeflag = (int)PayResultFlag.ERROR;
            }
            return rt;
        }

        /// <summary>
        /// Stamps version and request_data on payinfo itself in the same way GetMchName does, then
        /// serializes the whole payinfo rather than a MakeModel result. On success only code and
        /// msg are set and tradeflag is left untouched; ERROR is set only for exceptions.
        /// </summary>
        public PayReturnToProduct WxAddDevConfig(EvmetorPayInfo payinfo, PayReturnToProduct rt)
        {
            try
            {
                string sysTimeGMT8 = MU.ToUtcPlus8(DateTime.Now).ToString("yyyy-MM-dd HH:mm:ss");
                string strEnc = sysTimeGMT8 + GParam._spay_sp + payinfo.evmetor_pay_id;
                StringBuilder strbuilder = new StringBuilder(2000);
                RsaHelper.GetVer(strbuilder, 2000);
                payinfo.version = strbuilder.ToString();
                RsaHelper.GetEnc(strEnc, strbuilder, 2000);
                payinfo.request_data = strbuilder.ToString();

                GLog.WLog("WxAddDevConfig s");
                string jsonstr = Newtonsoft.Json.JsonConvert.SerializeObject(payinfo);
                // Uses server_ip as passed, since type 14 returns from Main before the override
                // file is read.
                string url = "http://" + payinfo.server_ip + ":" + GParam._evmetorPayPort + "/sisspay/WxAddDevConfig";
                string retSs = MU.HttpReq(url, jsonstr);
                GLog.WLog("WxAddDevConfig e：" + retSs);
                EvmetorWxpayWCF.EvmetorPayRetInfo RetEvmetorInfo = null;
                try
                {
                    RetEvmetorInfo = Newtonsoft.Json.JsonConvert.DeserializeObject<EvmetorWxpayWCF.EvmetorPayRetInfo>(retSs);
                    if (RetEvmetorInfo != null)
                    {
                        rt.code = RetEvmetorInfo.code;
                        rt.msg = RetEvmetorInfo.msg;
                    }
                }
                catch (Exception ex)
                {
                    rt.msg = "WxAddDevConfig 转换结果时出错:" + ex.Message;
                    GLog.WLog(rt.msg);
                    rt.tradeflag = (int)PayResultFlag.ERROR;
                }
            }
            catch (Exception ex)
            {
                rt.msg = "WxAddDevConfig 时出错：" + ex.Message;
                GLog.WLog(rt.msg);
                rt.tradeflag = (int)PayResultFlag.ERROR;
            }
            return rt;
        }

        /// <summary>
        /// Returns the file's MD5 as uppercase hex without separators, for example the bytes 0x3A
        /// 0x0F become "3A-0F" and then "3A0F"; any read or hash failure returns an empty string,
        /// which matches no entry in the allowlist.
        /// </summary>
        private static string GetMd5Hash(string pathName)
        {
            string sReturn = "";
            string sTemp = "";

            byte[] hash;
            FileStream file = null;
            MD5CryptoServiceProvider md5Hasher = new MD5CryptoServiceProvider();
            try
            {
                file = new FileStream(pathName, FileMode.Open, FileAccess.Read, FileShare.Read);
                hash = md5Hasher.ComputeHash(file);
                sTemp = BitConverter.ToString(hash);
                sTemp = sTemp.Replace("-", "");
                sReturn = sTemp;//加密后字符串,如果为空一般是文件异常
            }
            catch (Exception)
            {
            }
            finally
            {
                // The stream is closed in finally, so the file handle is released even when
                // hashing throws.
                if (file != null)
                {
                    file.Close();
                }
            }
            return sReturn;
        }
    }
}
