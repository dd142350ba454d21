// Stand-in for the ThoughtWorks QR code library, which no registry serves: the members that the
// payment controls call, handing the encoding to the QRCoder package and drawing its modules.
using System.Drawing;
using QRCoder;

namespace ThoughtWorks.QRCode.Codec
{
    public class QRCodeEncoder
    {
        public enum ENCODE_MODE { ALPHA_NUMERIC, NUMERIC, BYTE }

        public enum ERROR_CORRECTION { L, M, Q, H }

        public ENCODE_MODE QRCodeEncodeMode { get; set; } = ENCODE_MODE.BYTE;
        public int QRCodeScale { get; set; } = 4;
        public int QRCodeVersion { get; set; } = 7;
        public ERROR_CORRECTION QRCodeErrorCorrect { get; set; } = ERROR_CORRECTION.M;

        /// <summary>Draws the QR code of content, QRCodeScale pixels a module, black on white.</summary>
        public Bitmap Encode(string content)
        {
            QRCodeGenerator.ECCLevel level = (QRCodeGenerator.ECCLevel)QRCodeErrorCorrect;
            using (QRCodeGenerator generator = new QRCodeGenerator())
            using (QRCodeData data = generator.CreateQrCode(content, level, QRCodeEncodeMode == ENCODE_MODE.BYTE, false, QRCodeGenerator.EciMode.Default, QRCodeVersion))
            {
                int modules = data.ModuleMatrix.Count;
                Bitmap image = new Bitmap(modules * QRCodeScale, modules * QRCodeScale);
                using (Graphics g = Graphics.FromImage(image))
                {
                    g.Clear(Color.White);
                    for (int y = 0; y < modules; y++)
                    {
                        for (int x = 0; x < modules; x++)
                        {
                            if (data.ModuleMatrix[y][x])
                            {
                                g.FillRectangle(Brushes.Black, x * QRCodeScale, y * QRCodeScale, QRCodeScale, QRCodeScale);
                            }
                        }
                    }
                }
                return image;
            }
        }
    }
}
