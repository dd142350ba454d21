/*
 * Defines the request model EvmetorPayInfo and the result model PayReturnToProduct exchanged with
 * a cashier program, plus PayMain.Main, the entry point that validates a request, sets shared
 * GParam values and dispatches on interface_type. A merchant-name request is answered right after
 * validation. QR creation and order queries post the request as JSON to a payment service at
 * server_ip and fill the result from its reply, and every other type opens FrmMain modally with
 * the same request and result objects. Main sets the proxy choice, timeouts and query-button flag
 * in GParam before dispatching, and the HTTP helpers and the form read them afterwards.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System.IO;
using System.Xml;
using System.Net;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using AliV2CR;
using Ds.Hc.HsIni;

namespace GalriNex
{
    /// <summary>
    /// Request model filled by the cashier. PayMain mutates it in place: out_trade_no, payc_ver,
    /// server_ip and goods_detail can all be changed during a call.
    /// </summary>
    [Serializable()]
    public class EvmetorPayInfo
    {
        /// <summary>
        /// 收银台ID
        /// </summary>
        public string evmetor_pay_id { get; set; }

        /// <summary>
        /// 付款门店，一般是分公司，收款单位。只拉取此门店的支付宝及微信的支付帐户列表
        /// </summary>
        public string evmetor_pay_store_id { get; set; }

        /// <summary>
        /// disuse 查询md5使用的KEY
        /// </summary>
        public string md5key { get; set; }

        /// <summary>
        /// 支付金额，单位:元
        /// </summary>
        public string total_amount { get; set; }

        /// <summary>
        /// 退款金额，单位:元
        /// </summary>
        public string refund_amount { get; set; }

        /// <summary>
        /// Starts as an empty string rather than null.
        /// </summary>
        string _notify_url = "";
        /// <summary>
        /// 支付服务通知终端的地址，此地址必须转发到收银台程序上，收银台程序再通知终端
        ///  返回支付结果。格式：http://127.0.0.1:8090/checkorder
        /// </summary>
        public string notify_url
        {
            get { return _notify_url; }
            set { _notify_url = value; }
        }

        /// <summary>
        /// 订单号 商户订单号，商户网站订单系统中唯一订单号，必填
        /// </summary>
        string _order_no = string.Empty;
        /// <summary>
        /// Backed by _order_no, which starts empty. Precreate replaces it with a generated number,
        /// and validation requires it for order queries.
        /// </summary>
        public string out_trade_no
        {
            get { return _order_no; }
            set { _order_no = value; }
        }

        /// <summary>
        /// 交易单号
        /// </summary>
        public string trade_no { get; set; }

        /// <summary>
        /// 扫描的付款二维码，不为空，表示最终扫描后直接得到的结果
        /// </summary>
        public string auth_code { get; set; }

        /// <summary>
        /// 解释 调用方请传入void_reason
        /// </summary>
        public string note { get; set; }

        /// <summary>
        /// _refund_no backs out_request_no and starts empty.
        /// </summary>
        string _refund_no = string.Empty;
        /// <summary>
        /// 退款订单号，相同的订单不能重复退款，否则会报错
        /// </summary>
        public string out_request_no
        {
            get { return _refund_no; }
            set { _refund_no = value; }
        }

        /// <summary>
        /// 商品标题/交易标题/订单标题/订单关键字等。  
        /// 条码支付 不能为空，以“条码支付-”开头
        /// </summary>
        public string trade_name { get; set; }

        /// <summary>
        /// 商户号。
        /// </summary>
        public string sub_mer { get; set; }

        /// <summary>
        /// 终端号。对应终端的8位机器编号，可以后5位
        /// </summary>
        public string term_no { get; set; }

        /// <summary>
        /// 订单描述。可空
        /// </summary>
        public string trade_describle { get; set; }

        /// <summary>
        /// 扩展信息。  
        /// </summary>
        public string extra_info { get; set; }
        /// <summary>
        /// Starts as the string "121" (seconds), so the field is never empty unless the caller
        /// clears it.
        /// </summary>
        string _expire = "121";
        /// <summary>
        /// 二维码超时时间，单位秒。可空。当传入为空时默认2分钟
        /// </summary>
        public string expire { get
        {
                return _expire; }
            set { _expire = value; }
        }

        /// <summary>
        /// 参加优惠的金额。可空
        /// </summary>
        public string discountable_amount { get; set; }

        /// <summary>
        /// 不参与优惠的金额。可空
        /// </summary>
        public string undiscountable_amount { get; set; }

        /// <summary>
        /// 商户机具终端编号。可空
        /// </summary>
        public string device_info { get; set; }

        /// <summary>
        /// 交易起始时间。格式：2016-10-08 12:00:00，可为空
        /// </summary>
        public string OrgTradeTime { get; set; }

        /// <summary>
        /// 支付方式：用于告诉程序退款使用微信，还是支付宝：WX ALI
        /// </summary>
        public string pay_way { get; set; }

        /// <summary>
        /// 平台分配的商户门店编号 ,可空
        /// </summary>
        public string MerCode { get; set; }

        /// <summary>
        /// 申请账号（登录名）。综合APP平台账号 ,可空
        /// </summary>
        public string Account { get; set; }

        /// <summary>
        /// 支付宝通道， 扩展通道，可为空；支付和退款要保持一致；
        /// APP_ALISIS 支付宝官方扫码、对方扫码都可以退款成功
        /// APP_ALIZWF 支付宝当面付
        /// </summary>
        public string ali_chanel { get; set; }

        /// <summary>
        /// 微信通道， 扩展通道，可为空；支付和退款要保持一致；UC_WXSIS
        /// UC_WXSIS ：微信官方扫码、对方扫码都可以退款成功
        /// APP_WXD2D：直连微信支付
        /// APP_WEIXIN：微信官方原有接口，只有微信官方扫码才可退款
        /// </summary>
        public string wx_chanel { get; set; }

        /// <summary>
        /// 内扫状态下需要，对方为首信易支付时需要。首信易支付验签密钥，可空。可空
        /// </summary>
        public string ips_key { get; set; }

        /// <summary>
        /// 弹屏显示订单标题关键字，一般是“条码支付-”。可空
        /// </summary>
        public string order_title { get; set; }

        /// <summary>
        /// 商品列表
        /// </summary>
        public List<goods_detail> goods_detail { get; set; }

        /// <summary>
        /// 门店名称
        /// </summary>
        public string branch_name { get; set; }

        /// <summary>
        /// 收银机(POS号)
        /// </summary>
        public string evmetor_posid { get; set; }

        /// <summary>
        /// 操作员ID
        /// </summary>
        public string evmetor_oper_id { get; set; }
        /// <summary>
        /// 操作员姓名
        /// </summary>
        public string evmetor_oper_name { get; set; }

        /// <summary>
        /// 产品简称，条码支付控件直接当做控件标题
        /// </summary>
        public string app_name { get; set; }

        /// <summary>
        /// 锁号，纯8位数字
        /// </summary>
        public string softdog_id { get; set; }

        /// <summary>
        /// 产品版本号
        /// </summary>
        public string version { get; set; }

        /// <summary>
        /// 待加密字段。服务端验证不一致，拒绝操作。
        /// </summary>
        public string request_data { get; set; }

        /// <summary>
        /// 门店号，条码支付服务中用来获取主体名到交易名称前缀的配置，如果app_ver为空，也用来区分产品来源。
        /// </summary>
        public string branch_no { get; set; }

        /// <summary>
        /// 产品版本号
        /// </summary>
        public string app_ver { get; set; }

        /// <summary>
        /// 支付控件版本号
        /// </summary>
        public string payc_ver { get; set; }

        /// <summary>
        /// 是否注册:1是，0：没注册
        /// </summary>
        string _is_reg = "1";
        /// <summary>
        /// is_reg returns _is_reg, which starts as "1".
        /// </summary>
        public string is_reg
        {
            get { return _is_reg; }
            set { _is_reg = value; }
        }

        /// <summary>
        /// 客户端IP
        /// </summary>
        public string spbill_create_ip { get; set; }

        /// <summary>
        /// 条码支付机IP
        /// </summary>
        public string server_ip { get; set; }

        /// <summary>
        /// 流水号：8位
        /// </summary>
        public string flow_no { get; set; }

        /// <summary>
        /// 随机数的位数 3-6
        /// </summary>
        int _randomNoLen = 3;
        /// <summary>
        /// Starts at 3. Main copies it to GParam.RandomNoLen only when it is greater than 2, so 0,
        /// 1 or 2 leave the shared value unchanged, while larger values are copied as given.
        /// </summary>
        public int RandomNoLen
        {
            get
            {
                return _randomNoLen;
            }

            set
            {
                _randomNoLen = value;
            }
        }

        /// <summary>
        /// 是否允许出现手工查询按钮：1：是  0：否。不传、传空时为0。此功能在2018-02-11版本开发  
        /// </summary>
        public int EnableQueryOrderBtn
        {
            // Defaults to 0; Main stores its string form, for example "1", in
            // GParam.EnableQueryOrderBtn.
            get;
            set;
        }

        /// <summary>
        /// 0条码支付 1退款 2二维码控件  3查询订单状态
        /// </summary>
        public int interface_type { get; set; }

        /// <summary>
        /// 为防止有的客户端在退款关联支付单号时传入的是支付平台生成的支付订单，
        /// 而请求查询支付流水表时的订单号叫交易订单号 out_trade_no。这时会出现查不到退款支付方式的数据。
        /// 所以传入siss_is_checkorder参数，为1时 退款方式明细中会判断 支付订单状态为成功。设置为0或不传、传空时每对订单与驱动程序进行校验
        /// </summary>
        public string evmetor_is_checkorder { get; set; }

        /// <summary>
        /// 支付通道的商户号
        /// </summary>
        public string SwfitpassMchNo { get; set; }

        /// <summary>
        /// 商户私钥
        /// </summary>
        public string mch_pri_key { get; set; }

        /// <summary>
        /// 平台公钥
        /// </summary>
        public string plat_pub_key { get; set; }

        /// <summary>
        /// RSA加密的支付金额，不为空时解密后作为 total_amount
        /// </summary>
        public string total_amount_enc { get; set; }

        /// <summary>
        /// 1：网页调用，提示不弹窗，放在返回的 msg 中
        /// </summary>
        public int is_web { get; set; }

        /// <summary>
        /// 加密锁序列号
        /// </summary>
        public string lock_serial_no { get; set; }

        /// <summary>
        /// 1：使用收银端传入的商户单号
        /// </summary>
        public string cust_out_trade_no { get; set; }

        /// <summary>
        /// 微信公众号支付授权目录
        /// </summary>
        public string path { get; set; }

        /// <summary>
        /// 微信公众号APPID
        /// </summary>
        public string appid { get; set; }

        /// <summary>
        /// 推荐关注的公众号APPID
        /// </summary>
        public string subscribeAppid { get; set; }

        /// <summary>
        /// 浅拷贝
        /// </summary>
        /// <returns></returns>
        public EvmetorPayInfo ShallowCopy()
        {
            // MemberwiseClone copies field values only, so the copy shares the same goods_detail
            // list; adding goods to one changes the other.
            return (EvmetorPayInfo)this.MemberwiseClone();
        }
    }

    /// <summary>
    /// Result returned to the cashier. tradeflag stays 0 unless a path sets it, so a rejected
    /// request comes back with 0.
    /// </summary>
    public class PayReturnToProduct
    {
        /// <summary>
        /// 0 ERROR 无结果 1 SUCCESS（扫生成二维图片之类成功也是1）          2 FAIL
        /// </summary>
        public int tradeflag { get; set; }

        /// <summary>
        /// 外部订单号
        /// </summary>
        public string out_trade_no { get; set; }

        /// <summary>
        /// 交易单号
        /// </summary>
        public string trade_no { get; set; }

        /// <summary>
        /// The setter keeps total_amount_s in step with two decimals, e.g. 12.5 gives "12.50";
        /// assigning total_amount_s directly does not change total_amount.
        /// </summary>
        decimal _total_amount;
        /// <summary>
        /// 支付总金额
        /// </summary>
        public decimal total_amount
        {
            get
            {
                return _total_amount;
            }
            set
            {
                _total_amount = value;
                total_amount_s = _total_amount.ToString("F2");
            }
        }
        public string total_amount_s { get; set; }

        /// <summary>
        /// Assigning PayClientOperType also sets PayCliOperType to the enum member name; until then
        /// the backing field holds the enum's default value.
        /// </summary>
        PayClientOperType _PayClientOperType;
        public PayClientOperType PayClientOperType
        {
            get
            {
                return _PayClientOperType;
            }
            set
            {
                _PayClientOperType = value;
                PayCliOperType = _PayClientOperType.ToString();
            }
        }

        /// <summary>
        /// Starts as "Common", the name of PayClientOperType.Common, so the string is set even if
        /// the enum property is never assigned.
        /// </summary>
        string _PayCliOperType = PayClientOperType.Common.ToString();
        public string PayCliOperType
        {
            get
            {
                return _PayCliOperType;
            }
            set
            {
                _PayCliOperType = value;
            }
        }
        /// <summary>
        /// 移动支付方式
        /// </summary>
        public string mobile_pay_way { get; set; }

        /// <summary>
        /// 交易时间
        /// </summary>
        public string OrgTradeTime { get; set; }

        /// <summary>
        /// 商户名称
        /// </summary>
        public string merchant_name { get; set; }
        /// <summary>
        /// 二维码内容
        /// </summary>
        public string qr_code { get; set; }
        /// <summary>
        /// 二维码图片文件全路径
        /// </summary>
        public string qr_code_img_full_name { get; set; }


        /// <summary>
        /// 支付状态 WAIT_BUYER_PAY 等待，TRADE_SUCCESS 结束
        /// </summary>
        public string trade_status { get; set; }

        /// <summary>
        /// 返回信息，出错时为原因
        /// </summary>
        public string msg { get; set; }

        /// <summary>
        /// 支付服务返回码：SUCCESS FAIL
        /// </summary>
        public string code { get; set; }

        /// <summary>
        /// 支付通道
        /// </summary>
        public string evmetor_pay_channel { get; set; }

        /// <summary>
        /// 第三方交易单号
        /// </summary>
        public string third_trade_no { get; set; }

        /// <summary>
        /// 附加数据
        /// </summary>
        public string attach { get; set; }

        /// <summary>
        /// 公众号支付的支付参数
        /// </summary>
        public string wft_pay_info { get; set; }
        #region default constructor
        /// <summary>
        /// Only these eight fields start as empty strings; msg, code, evmetor_pay_channel,
        /// third_trade_no, attach, wft_pay_info and total_amount_s stay null until assigned.
        /// </summary>
        public PayReturnToProduct()
        {
            out_trade_no = "";
            trade_no = "";
            mobile_pay_way = "";
            OrgTradeTime = "";
            merchant_name = "";
            qr_code = "";
            qr_code_img_full_name = "";
            trade_status = "";
        }
        #endregion
    }
    /// <summary>
    /// One line item; every value is a string, and AddGoodsDetail trims each one before storing it.
    /// </summary>
    public class goods_detail
    {
        public string goods_id { get; set; }
        public string goods_name { get; set; }
        public string quantity { get; set; }
        public string price { get; set; }
    }

    /// <summary>
    /// 收银软件调用Main
    /// </summary>
    public class PayMain
    {
        /// <summary>
        /// 调用支付方法
        /// </summary>
        /// <param name="payinfo">支付信息</param>
        /// <returns>支付信息</returns>
        public PayReturnToProduct Main(EvmetorPayInfo payinfo)
        {
            GLog.WLog("--------------------------------");
            // Raises the connection limit for service points created from now on, which covers
            // every later HttpWebRequest in the process, not only this call.
            System.Net.ServicePointManager.DefaultConnectionLimit = 2000;

            PayReturnToProduct retValue = new PayReturnToProduct();

            // ValidParam has already shown a message box for the first failing check; retValue
            // goes back with tradeflag 0.
            if (!ValidParam(payinfo))
            {
                return retValue;
            }
            // The merchant-name path returns before any GParam setup below, so it runs with
            // whatever proxy flag GParam already holds.
            if (payinfo.interface_type == (int)InterfaceType.MCH_NAME)
            {
                return GetMchName(payinfo, retValue);

            }

            // Overwrites the caller's payc_ver with this assembly's file version.
            payinfo.payc_ver = GetAppVer();

            //门店号默认值
            if (string.IsNullOrEmpty(payinfo.branch_no))
            {
                payinfo.branch_no = "99";
            }
            if (string.IsNullOrEmpty(payinfo.softdog_id))
            {
                payinfo.softdog_id = "00000000";
            }
            if (payinfo.RandomNoLen > 2)
            {
                GParam.RandomNoLen = payinfo.RandomNoLen;

            }
            // server_ip cannot be null here: validation requires it for every type except merchant
            // name, which has already returned. Any value other than the fixed host is logged,
            // case-insensitively and after trimming.
            if (payinfo.server_ip.Trim().ToLower() != "cashier-api.example")
            {
                GLog.WLog("传入的server_ip:" + payinfo.server_ip);
            }

            // The file is looked up under Application.StartupPath. If it exists, its trimmed text
            // replaces server_ip for every request made in this call.
            string strFlagFile = "EvmetorPayReqIp.txt";
            string strFlagFullName = System.IO.Path.Combine(Application.StartupPath, strFlagFile);
            if (File.Exists(strFlagFullName))//文件存在则修改 server_ip
            {
                GLog.WLog("存在文件:" + strFlagFile);
                payinfo.server_ip = File.ReadAllText(strFlagFullName).Trim();
                GLog.WLog(" server_ip被改为:" + payinfo.server_ip);
            }
            if (!string.IsNullOrEmpty(payinfo.out_trade_no))
            {
                GLog.WLog("传入的out_trade_no:" + payinfo.out_trade_no);
            }
            GLog.WLog("传入的total_amount:" + payinfo.total_amount);
            if (payinfo.goods_detail != null)
            {
                GLog.WLog("传入的goods_detail count:" + payinfo.goods_detail.Count.ToString());
            }

            GParam.EnableQueryOrderBtn = payinfo.EnableQueryOrderBtn.ToString();
            //-----决定是否要用系统代理
            string sPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().ManifestModule.FullyQualifiedName);
            // Reset to true on every call; only a proxy element with usesystemdefault="false"
            // (trimmed, any case) turns it off. A missing file, a missing node or a read error
            // leaves it true.
            GParam.proxy_usesystemdefault = true;
            string sOrgCfg = Path.Combine(sPath, "EvmetorPayCR.exe.config");
            if (File.Exists(sOrgCfg))
            {
                XmlDocument doc;
                try
                {
                    doc = new XmlDocument();
                    // A null XmlResolver stops the loader from fetching external DTDs or entities
                    // while reading the file.
                    doc.XmlResolver = null;
                    doc.Load(sOrgCfg);
                    XmlNode n = doc.SelectSingleNode("configuration/system.net/defaultProxy/proxy");
                    if (n != null)
                    {
                        if (n.Attributes["usesystemdefault"] != null)
                        {
                            if (n.Attributes["usesystemdefault"].Value.Trim().ToLower() == "false")
                            {
                                GParam.proxy_usesystemdefault = false;
                                GLog.WLog("proxy_usesystemdefault false");
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    GLog.WLog("读取exReadOrgCfg出错：" + ex);
                }
            }
            GParam.CfgIniFullName = System.IO.Path.Combine(sPath, GParam.CfgIniName);
            // The channel setting from the INI file picks the shared limits: any non-empty value
            // other than "IPS" sets both the cancel trigger and the HTTP timeout to 30, "IPS" sets
            // both to 63, and an empty value leaves them unchanged.
            string sChn = SIIniFile.GetLocalSysParam(GParam.IniSectionName, "evmetor_pay_channel", "", GParam.CfgIniFullName);
            if (!string.IsNullOrEmpty(sChn) && sChn != "IPS")
            {
                GParam.CancelButtonEnableTrigger = 30;
                GParam.httpTimeOut = 30;
            }
            else if (!string.IsNullOrEmpty(sChn) && sChn == "IPS")
            {
                GParam.CancelButtonEnableTrigger = 63;
                GParam.httpTimeOut = 63;
            }
            //----------二维码支付
            if (payinfo.interface_type == (int)InterfaceType.CREATE_QR)
            {
                return Precreate(payinfo, retValue);

            }

            //----------订单查询
            if (payinfo.interface_type == (int)InterfaceType.QUERY_ORDER)
            {
                return OrderQuery(payinfo, retValue);
            }

            Application.EnableVisualStyles();
            // FrmMain gets the same retValue instance and fills it; ShowDialog blocks until the
            // form closes, and then that filled object is returned.
            FrmMain fm = new FrmMain(payinfo, retValue);
            fm.ShowDialog();


            return retValue;
        }

        /// <summary>
        /// 参数校验
        /// </summary>
        /// <param name="payinfo"></param>
        /// <returns></returns>
        bool ValidParam(EvmetorPayInfo payinfo)
        {
            // Checks run in a fixed order and stop at the first failure, which shows a message box
            // and returns false.
            if (payinfo == null)
            {
                MessageBox.Show("主参数不能为null");
                return false;
            }

            if (string.IsNullOrEmpty(payinfo.evmetor_pay_id))
            {
                MessageBox.Show("evmetor_pay_id不能为空！");
                return false;
            }


            // Merchant-name requests need only a non-null request and evmetor_pay_id.
            if (payinfo.interface_type == (int)InterfaceType.MCH_NAME)//非支付类时
            {
                return true;
            }
            if (string.IsNullOrEmpty(payinfo.server_ip))
            {
                MessageBox.Show("server_ip不能为空");
                return false;
            }
            if (string.IsNullOrEmpty(payinfo.app_name))
            {
                MessageBox.Show("app_name 产品简称不能为空");
                return false;
            }
            if (string.IsNullOrEmpty(payinfo.softdog_id))
            {
                MessageBox.Show("softdog_id 锁号不能为空，取不到请传8个0。‘00000000’");
                return false;
            }

            if (string.IsNullOrEmpty(payinfo.flow_no))
            {
                MessageBox.Show("flow_no 流水号不能为空");
                return false;
            }
            if (string.IsNullOrEmpty(payinfo.branch_no))
            {
                MessageBox.Show("branch_no 门店号(机构号)不能为空");
                return false;
            }

            // For these four types the amount must parse to more than zero; "0" or "-1" is
            // rejected.
            if (payinfo.interface_type == (int)InterfaceType.PAY_BAR_CODE || payinfo.interface_type == (int)InterfaceType.REFUND || payinfo.interface_type == (int)InterfaceType.CREATE_QR || payinfo.interface_type == (int)InterfaceType.QUERY_ORDER)
            {
                if (SIString.TryDec(payinfo.total_amount) <= 0)
                {
                    MessageBox.Show("total_amount不能为0");
                    return false;
                }
            }
            // Refunds and queries also need the original trade time and pay_way.
            if (payinfo.interface_type == (int)InterfaceType.REFUND || payinfo.interface_type == (int)InterfaceType.QUERY_ORDER)//退款、订单查询
            {
                if (string.IsNullOrEmpty(payinfo.OrgTradeTime) || string.IsNullOrEmpty(payinfo.pay_way))
                {
                    MessageBox.Show("OrgTradeTime,pay_way不能为空！");
                    return false;
                }
            }


            if (string.IsNullOrEmpty(payinfo.order_title))
            {
                MessageBox.Show("  订单标题不能为空，以'条码支付-'开头");
                return false;
            }
            if (string.IsNullOrEmpty(payinfo.branch_name))
            {
                MessageBox.Show("  门店名称branch_name不能为空！");
                return false;
            }
            if (string.IsNullOrEmpty(payinfo.evmetor_posid))
            {
                MessageBox.Show("  evmetor_posid不能为空！");
                return false;
            }
            if (string.IsNullOrEmpty(payinfo.evmetor_oper_id))
            {
                MessageBox.Show("  操作员ID,evmetor_oper_id不能为空！");
                return false;
            }
            if (string.IsNullOrEmpty(payinfo.evmetor_oper_name))
            {
                MessageBox.Show("  操作员姓名，evmetor_oper_name不能为空！");
                return false;
            }
            //pay_way=ALI 判断
            if (payinfo.interface_type == (int)InterfaceType.CREATE_QR || payinfo.interface_type == (int)InterfaceType.QUERY_ORDER)
            {
                if (string.IsNullOrEmpty(payinfo.pay_way))
                {
                    MessageBox.Show("  pay_way不能为空！");
                    return false;
                }
                else
                {
                    // pay_way is upper-cased before comparing with the enum names, so "wx" passes
                    // and "WECHAT" fails.
                    if (payinfo.pay_way.ToUpper() != EvmetorMobilePayWay.ALI.ToString() && payinfo.pay_way.ToUpper() != EvmetorMobilePayWay.WX.ToString())
                    {
                        MessageBox.Show("  pay_way值必须为WX或ALI！");
                        return false;
                    }
                }
            }
            if (payinfo.interface_type == (int)InterfaceType.QUERY_ORDER)
            {
                // Queries also need out_trade_no, the order number sent to the service.
                if (string.IsNullOrEmpty(payinfo.out_trade_no))
                {
                    MessageBox.Show("  out_trade_no不能为空！");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        ///获取版本号
        /// </summary>
        /// <returns></returns>
        public static string GetAppVer()
        {
            string sRevValue = "1.0.0.0";

            try
            {
                Object[] objCustomAttribute = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyFileVersionAttribute), false);
                if (objCustomAttribute.Length > 0)
                {
                    sRevValue = ((AssemblyFileVersionAttribute)objCustomAttribute[0]).Version;
                }
            }
            catch
            {

            }
            return sRevValue;
        }
        /// <summary>
        /// 推送商品详情
        /// </summary>
        /// <param name="payinfo"></param>
        /// <param name="goods_id">商品编号</param>
        /// <param name="goods_name">商品名称</param>
        /// <param name="quantity">数量</param>
        /// <param name="price">单价</param>
        /// <returns></returns>
        public int AddGoodsDetail(EvmetorPayInfo payinfo, string goods_id, string goods_name, string quantity, string price)
        {
            // Returns FAIL only for a null request. The list is created on first use, and each
            // call appends a new trimmed item even if the same goods_id is already there. A null
            // text argument throws at Trim.
            if (payinfo == null)
            {
                return (int)ResultFlag.FAIL;
            }


            if (payinfo.goods_detail == null)
            {
                payinfo.goods_detail = new List<GalriNex.goods_detail>();
            }
            payinfo.goods_detail.Add(new goods_detail { goods_id = goods_id.Trim(), goods_name = goods_name.Trim(), quantity = quantity.Trim(), price = price.Trim() });
            return (int)ResultFlag.SUCCESS;
        }

        /// <summary>
        ///获取商户名称的方法
        /// </summary>
        /// <param name="payinfo"></param>
        /// <returns></returns>
        public PayReturnToProduct GetMchName(EvmetorPayInfo payinfo, PayReturnToProduct rt)
        {
            try
            {

                // The timestamp is local time shifted to UTC+8, as the comment says both sides
                // agree, and is the first part of the text that gets encrypted.
                string sysTimeGMT8 = MU.ToUtcPlus8(System.DateTime.Now).ToString("yyyy-MM-dd HH:mm:ss");//约定使用GMT+8时间

                MchInfoIn reqParam = new MchInfoIn();

                string txRequestData = sysTimeGMT8 + GParam._spay_sp + payinfo.evmetor_pay_id;

                StringBuilder strenc = new StringBuilder(2000);
                // One builder of capacity 2000 is reused: the version string is copied out of it
                // before GetEnc writes the encrypted request_data into it.
                RsaHelper.GetVer(strenc, 2000);
                reqParam.version = strenc.ToString();

                RsaHelper.GetEnc(txRequestData, strenc, 2000);

                reqParam.request_data = strenc.ToString();
                GLog.WLog("GetMchName");
                string strParam = Newtonsoft.Json.JsonConvert.SerializeObject(reqParam);
                string reqUrl = "http://merchant-info.example:18110/api/mchinfo";
                // Uses a fixed 10-second timeout; Main reaches this path before it sets the
                // channel-dependent GParam.httpTimeOut.
                string retJson = MU.HttpReq(reqUrl, strParam, 10);

                GLog.WLog("GetMchName结束：" + retJson);

                //返回的例子
                //{"merchant_name":"上海店"}
                MchInfoOut retValue = Newtonsoft.Json.JsonConvert.DeserializeObject<MchInfoOut>(retJson);
                // SUCCESS needs a non-empty merchant_name in the reply; a reply without one gives
                // FAIL, and any exception from the request or parsing gives ERROR.
                if (retValue != null && !string.IsNullOrEmpty(retValue.merchant_name))
                {
                    rt.merchant_name = retValue.merchant_name;
                    rt.tradeflag = (int)PayResultFlag.SUCCESS;
                }
                else
                {
                    rt.tradeflag = (int)PayResultFlag.FAIL;
                }
            }
            catch (Exception ex1)
            {
                GLog.WLog("GetMchName结束：" + ex1.Message);

                rt.tradeflag = (int)PayResultFlag.ERROR;
            }
            return rt;
        }



        /// <summary>
        /// 二维码方法
        /// </summary>
        /// <param name="payinfo"></param>
        /// <returns></returns>
        public PayReturnToProduct Precreate(EvmetorPayInfo payinfo, PayReturnToProduct rt)
        {
            try
            {
                //订单流水号到订单号
                payinfo.out_trade_no = EvmeTorPay.EvmetorPayUtil.MakeOutTradeNo(payinfo);

                // The object returned by MakeModel, not payinfo itself, is what is serialized and
                // posted.
                EvmetorPayInfo securty_payinfo = EvmeTorPay.EvmetorPayUtil.MakeModel(payinfo);
                GLog.WLog("创建二维码开始");
                string strJsoPayinfo = Newtonsoft.Json.JsonConvert.SerializeObject(securty_payinfo);
                // The URL is built from server_ip (possibly replaced from the flag file in Main)
                // and GParam._evmetorPayPort, with a 30-second timeout.
                string reqUrl = "http://" + payinfo.server_ip + ":" + GParam._evmetorPayPort + "/sisspay/tradeprecreate";
                string retJson = MU.HttpReq(reqUrl, strJsoPayinfo, 30);
                GLog.WLog("创建二维码结束：" + retJson);
                EvmetorWxpayWCF.EvmetorPayRetInfo evmetorPayRetInfo = null;
                try
                {
                    evmetorPayRetInfo = Newtonsoft.Json.JsonConvert.DeserializeObject<EvmetorWxpayWCF.EvmetorPayRetInfo>(retJson);
                    if (evmetorPayRetInfo != null)
                    {
                        // A reply whose code is not SUCCESS leaves tradeflag at 0. A null code
                        // throws at ToUpper and ends in the inner catch with FAIL.
                        if (evmetorPayRetInfo.code.ToUpper() == EvmetorPayReturnCode.SUCCESS.ToString())
                        {


                            rt.out_trade_no = payinfo.out_trade_no;
                            rt.qr_code = evmetorPayRetInfo.qr_code;

                            string sQrCodeImgFullName = "";
                            // rt.out_trade_no and rt.qr_code are set before the image is made, so
                            // if image generation throws, they stay filled while tradeflag becomes
                            // FAIL.
                            EvmeTorPay.EvmetorPayUtil.GenQrCodeFromUrl(evmetorPayRetInfo.qr_code, payinfo.out_trade_no, out sQrCodeImgFullName);
                            rt.qr_code_img_full_name = sQrCodeImgFullName;

                            rt.tradeflag = (int)ResultFlag.SUCCESS;
                        }
                    }
                }
                catch (Exception ex1)
                {
                    GLog.WLog("Precreate转换结果时出错:" + ex1.Message);
                    rt.tradeflag = (int)ResultFlag.FAIL;
                }

            }
            catch (Exception ex)
            {
                // The outer catch covers failures in building the request and the HTTP call
                // itself, such as a timeout or an unreachable server_ip.
                GLog.WLog("创建二维码时出错：" + ex.Message);
                rt.tradeflag = (int)ResultFlag.FAIL;
            }


            return rt;
        }

        /// <summary>
        /// 订单查询
        /// </summary>
        /// <param name="payinfo"></param>
        /// <returns></returns>
        public PayReturnToProduct OrderQuery(EvmetorPayInfo payinfo, PayReturnToProduct rt)
        {
            try
            {
                // Unlike Precreate, the caller's out_trade_no is sent unchanged.
                EvmetorPayInfo securty_payinfo = EvmeTorPay.EvmetorPayUtil.MakeModel(payinfo);
                GLog.WLog("创建二维码开始");
                string strJsoPayinfo = Newtonsoft.Json.JsonConvert.SerializeObject(securty_payinfo);
                string reqUrl = "http://" + payinfo.server_ip + ":" + GParam._evmetorPayPort + "/sisspay/tradequery";
                string retJson = MU.HttpReq(reqUrl, strJsoPayinfo, 30);
                GLog.WLog("创建二维码结束：" + retJson);
                EvmetorWxpayWCF.EvmetorPayRetInfo evmetorPayRetInfo = null;
                try
                {
                    evmetorPayRetInfo = Newtonsoft.Json.JsonConvert.DeserializeObject<EvmetorWxpayWCF.EvmetorPayRetInfo>(retJson);
                    if (evmetorPayRetInfo != null)
                    {
                        if (evmetorPayRetInfo.code.ToUpper() == EvmetorPayReturnCode.SUCCESS.ToString())//为success时表示处理过程正常
                        {
                            // A blank or whitespace status leaves rt untouched. Any other status
                            // is stored upper-cased, but only TRADE_SUCCESS sets tradeflag, so
                            // WAIT_BUYER_PAY returns with trade_status filled and tradeflag 0.
                            if (!string.IsNullOrEmpty(evmetorPayRetInfo.trade_status) && !string.IsNullOrEmpty(evmetorPayRetInfo.trade_status.Trim()))
                            {
                                string strOrderStatus = evmetorPayRetInfo.trade_status.Trim().ToUpper();

                                rt.trade_status = strOrderStatus;

                                if (strOrderStatus == EvmetorPayTradeStatus.TRADE_SUCCESS.ToString())
                                {
                                    // Only non-empty reply fields overwrite rt; the total_amount
                                    // setter also refreshes total_amount_s, so "8.5" becomes 8.5
                                    // and "8.50".
                                    if (!string.IsNullOrEmpty(evmetorPayRetInfo.trade_no))
                                    {
                                        rt.trade_no = evmetorPayRetInfo.trade_no;
                                    }
                                    if (!string.IsNullOrEmpty(evmetorPayRetInfo.out_trade_no))
                                    {
                                        rt.out_trade_no = evmetorPayRetInfo.out_trade_no;
                                    }

                                    if (!string.IsNullOrEmpty(evmetorPayRetInfo.total_amount))
                                    {
                                        rt.total_amount = SIString.TryDec(evmetorPayRetInfo.total_amount);
                                    }
                                    rt.tradeflag = (int)ResultFlag.SUCCESS;
                                }
                            }
                        }
                    }
                }
                catch (Exception ex1)
                {
                    // Parse or field errors in the reply give FAIL, while a well-formed reply that
                    // is not a success leaves tradeflag at 0.
                    GLog.WLog("OrderQuery转换结果时出错:" + ex1.Message);
                    rt.tradeflag = (int)ResultFlag.FAIL;
                }

            }
            catch (Exception ex)
            {
                GLog.WLog("OrderQuery时出错：" + ex.Message);
                rt.tradeflag = (int)ResultFlag.FAIL;
            }


            return rt;
        }
    }
}
