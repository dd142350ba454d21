/*
 * Helpers for the pay client: building the encrypted request copy, recognising the mobile wallet
 * from a payment code, making merchant order numbers, drawing QR code images and keeping the day's
 * order history. The history is a JSON array of history_order rows. ReadHistory loads it whole and
 * WriteHistory rewrites it whole, so every change is a read-modify-write of the entire file.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Text;
using AliV2CR;
using GalriNex;
using Newtonsoft.Json;
using ThoughtWorks.QRCode.Codec;

namespace EvmeTorPay
{
    /// <summary>
    /// 当日历史订单文件中的一行，手工核销列表的数据
    /// </summary>
    public class history_order
    {
        public string out_trade_no { get; set; }
        public string total_amount { get; set; }
        public DateTime order_time { get; set; }
        public string pay_way { get; set; }
        public string trade_no { get; set; }
    }

    public static class EvmetorPayUtil
    {
        /// <summary>
        /// 发给支付服务的副本：商户、订单号、金额与付款码加密到 request_data，副本中这些字段置空
        /// </summary>
        public static EvmetorPayInfo MakeModel(EvmetorPayInfo payinfo)
        {
            EvmetorPayInfo copyPay = payinfo.ShallowCopy();
            // The seven fields are joined with GParam._spay_sp in this fixed order, which decides
            // their positions in the encrypted text.
            string content = string.Join(GParam._spay_sp, payinfo.evmetor_pay_id, payinfo.out_trade_no, payinfo.trade_no, payinfo.total_amount, payinfo.refund_amount, payinfo.out_request_no, payinfo.auth_code);
            StringBuilder outMsg = new StringBuilder(2048);
            RsaHelper.GetVer(outMsg, 2048);
            // The builder is read for the version before it is handed to GetEnc, whose output then
            // becomes request_data.
            copyPay.version = outMsg.ToString();
            RsaHelper.GetEnc(content, outMsg, 2048);
            copyPay.request_data = outMsg.ToString();
            // Blanked on the copy so these values are sent only inside request_data.
            copyPay.evmetor_pay_id = "";
            copyPay.out_trade_no = "";
            copyPay.trade_no = "";
            copyPay.total_amount = "";
            copyPay.refund_amount = "";
            copyPay.out_request_no = "";
            copyPay.auth_code = "";
            return copyPay;
        }

        /// <summary>
        /// 由付款码前两位判断支付方式：10-15 微信 WX，25-30 支付宝 ALI，其他为空
        /// </summary>
        public static string MobilePayWay(string auth_code)
        {
            int prefix;
            // Example: a code starting with 13 gives WX and one starting with 28 gives ALI. A code
            // starting with 18, one shorter than two characters, or one with a non-numeric start
            // gives "".
            if (auth_code != null && auth_code.Length >= 2 && int.TryParse(auth_code.Substring(0, 2), out prefix))
            {
                if (prefix >= 10 && prefix <= 15)
                {
                    return EvmetorMobilePayWay.WX.ToString();
                }
                if (prefix >= 25 && prefix <= 30)
                {
                    return EvmetorMobilePayWay.ALI.ToString();
                }
            }
            return "";
        }

        /// <summary>
        /// 商户单号：锁号前8位（空时8个0）+ 门店号 + 流水号 + GParam.RandomNoLen 位随机数
        /// </summary>
        public static string MakeOutTradeNo(EvmetorPayInfo payinfo)
        {
            Random res = new Random();
            // Null, empty or all-space lock numbers become eight zeros; longer ones are cut to
            // eight characters and shorter ones are kept whole.
            string softdogid = string.IsNullOrEmpty(payinfo.softdog_id) || string.IsNullOrEmpty(payinfo.softdog_id.Trim()) ? "00000000" : payinfo.softdog_id;
            StringBuilder no = new StringBuilder(softdogid.Substring(0, Math.Min(8, softdogid.Length)) + payinfo.branch_no + payinfo.flow_no);
            for (int i = 1; i <= GParam.RandomNoLen; i++)
            {
                // Example: lock ABCDEFGHIJ, store 01, flow 123 and three random digits give
                // ABCDEFGH01123 followed by something like 407.
                no.Append(res.Next(10));
            }
            return no.ToString();
        }

        /// <summary>
        /// 把二维码内容画成图片，存到程序集目录下 evmetor_qrcode\商户单号.jpg
        /// </summary>
        public static void GenQrCodeFromUrl(string qr_code, string theFileName, out string fileFullName)
        {
            string filePath = Path.Combine(AssemblyFolder(), "evmetor_qrcode");
            fileFullName = Path.Combine(filePath, theFileName + ".jpg");
            // fileFullName is set before this check, so callers get the path even when nothing is
            // drawn; an existing image for the same order is reused as is.
            if (File.Exists(fileFullName) || string.IsNullOrEmpty(qr_code) || string.IsNullOrEmpty(theFileName))
            {
                return;
            }
            QRCodeEncoder qrEncoder = new QRCodeEncoder();
            qrEncoder.QRCodeEncodeMode = QRCodeEncoder.ENCODE_MODE.BYTE;
            // Byte mode, version 8, error-correction level M and 4 pixels per module fix the
            // symbol's form and size.
            qrEncoder.QRCodeScale = 4;
            qrEncoder.QRCodeVersion = 8;
            qrEncoder.QRCodeErrorCorrect = QRCodeEncoder.ERROR_CORRECTION.M;
            Directory.CreateDirectory(filePath);
            using (Image image = qrEncoder.Encode(qr_code))
            {
                image.Save(fileFullName, ImageFormat.Jpeg);
            }
        }

        static string AssemblyFolder()
        {
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().ManifestModule.FullyQualifiedName);
        }

        /// <summary>
        /// 当日历史订单文件，FrmMain.LoadHistoryOrder 读取的同一个文件
        /// </summary>
        static string HistoryFile()
        {
            // The date in the name sends orders placed after midnight to a new file.
            return Path.Combine(AssemblyFolder(), "EvmetorPayHistoryOrder", "EvmetorPayHistoryOrder_" + DateTime.Now.ToString("yyyy-MM-dd") + ".txt");
        }

        /// <summary>
        /// 把交易单号写到当日历史订单文件中这笔订单上
        /// </summary>
        public static void WriteBackTradeNo(string out_trade_no, string trade_no)
        {
            List<history_order> lst = ReadHistory();
            // Only the first row with that merchant number is updated; when none matches, the file
            // is left untouched.
            history_order order = lst.Find(o => o.out_trade_no == out_trade_no);
            if (order != null)
            {
                order.trade_no = trade_no;
                WriteHistory(lst);
            }
        }

        internal static List<history_order> ReadHistory()
        {
            string fname = HistoryFile();
            // A missing file, or one holding JSON null, yields an empty list.
            List<history_order> lst = File.Exists(fname) ? JsonConvert.DeserializeObject<List<history_order>>(File.ReadAllText(fname)) : null;
            return lst ?? new List<history_order>();
        }

        internal static void WriteHistory(List<history_order> lst)
        {
            // The folder is created on the first write.
            Directory.CreateDirectory(Path.GetDirectoryName(HistoryFile()));
            File.WriteAllText(HistoryFile(), JsonConvert.SerializeObject(lst));
        }
    }
}
