// The cashier software's part, played by a short program: one command per part.
//   dto FILE [ZONE]     reads a Bill from a JSON file and prints it serialized again; with ZONE, the time there
//   galrinex FILE       calls GalriNex's PayMain.Main on the EvmetorPayInfo in FILE and prints what it returns
//   dalrevo METHOD FILE creates DalreVo's FrmMain for the WxPayInfo in FILE, shows it (METHOD dialog) or calls
//                       the public method named, and prints the WxReturnToProduct
//   dortelor FILE       the same as galrinex with DorteLor's PayMain
//   dortelor --enc AMOUNT  prints AMOUNT encrypted for total_amount_enc, with the public half of DorteLor's key
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using MellaFen.Restaurant.DtoModel;
using MellaFen.Restaurant.DtoModel.Entities;
using Newtonsoft.Json;

namespace Example
{
    public static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            Console.OutputEncoding = new UTF8Encoding(false);
            string command = args.Length > 1 ? args[0] : "";
            switch (command)
            {
                case "dto":
                    Print(Read<Bill>(args[1]));
                    if (args.Length > 2)
                    {
                        Console.WriteLine(new CloudRestClientUserContext { TimeZone = args[2] }.NowZoneTime.ToString("yyyy-MM-dd HH:mm:ss"));
                    }
                    return 0;
                case "galrinex":
                    Print(new GalriNex.PayMain().Main(Read<GalriNex.EvmetorPayInfo>(args[1])));
                    return 0;
                case "dalrevo":
                    DalreVo.WxReturnToProduct rt = new DalreVo.WxReturnToProduct();
                    DalreVo.FrmMain frm = new DalreVo.FrmMain(Read<DalreVo.WxPayInfo>(args[2]), rt);
                    if (args[1] == "dialog")
                    {
                        frm.ShowDialog();
                    }
                    else
                    {
                        typeof(DalreVo.FrmMain).GetMethod(args[1], new Type[0]).Invoke(frm, null);
                    }
                    Print(rt);
                    return 0;
                case "dortelor":
                    if (args[1] == "--enc" && args.Length > 2)
                    {
                        Console.WriteLine(EncryptAmount(args[2]));
                        return 0;
                    }
                    Print(new DorteLor.PayMain().Main(Read<GalriNex.EvmetorPayInfo>(args[1])));
                    return 0;
            }
            Console.Error.WriteLine("usage: Example.exe dto FILE [ZONE] | galrinex FILE | dalrevo METHOD FILE | dortelor FILE | dortelor --enc AMOUNT");
            return 2;
        }

        /// <summary>
        /// The amount as the cashier sends it in total_amount_enc: RSA-encrypted with the public half of the key that ships with DorteLor.
        /// </summary>
        public static string EncryptAmount(string amount)
        {
            using (RSACryptoServiceProvider key = new RSACryptoServiceProvider())
            using (RSACryptoServiceProvider publicHalf = new RSACryptoServiceProvider())
            using (StreamReader xml = new StreamReader(typeof(DorteLor.DllChecker).Assembly.GetManifestResourceStream("DllChecker.key.xml")))
            {
                key.FromXmlString(xml.ReadToEnd());
                publicHalf.ImportParameters(key.ExportParameters(false));
                return Convert.ToBase64String(publicHalf.Encrypt(Encoding.UTF8.GetBytes(amount), false));
            }
        }

        static T Read<T>(string file)
        {
            return JsonConvert.DeserializeObject<T>(File.ReadAllText(file));
        }

        static void Print(object value)
        {
            Console.WriteLine(JsonConvert.SerializeObject(value, Formatting.Indented));
        }
    }
}
