// The cashier software's part, played by a short program: one command per part.
//   dto FILE [ZONE]     reads a Bill from a JSON file and prints it serialized again; with ZONE, the time there
//   galrinex FILE       calls GalriNex's PayMain.Main on the EvmetorPayInfo in FILE and prints what it returns
using System;
using System.IO;
using System.Text;
using MellaFen.Restaurant.DtoModel;
using MellaFen.Restaurant.DtoModel.Entities;
using Newtonsoft.Json;

namespace Example
{
    static class Program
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
            }
            Console.Error.WriteLine("usage: Example.exe dto FILE [ZONE] | galrinex FILE");
            return 2;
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
