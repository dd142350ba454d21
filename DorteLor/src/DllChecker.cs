/*
 * Decrypts base64 text with an RSA key read as XML from an embedded manifest resource.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace DorteLor
{
    public static class DllChecker
    {
        /// <summary>
        /// 解密收银端用公钥加密的文本（base64），私钥随控件发布（DllChecker.key.xml）
        /// </summary>
        public static string RSADecrypt(string encrypted)
        {
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
            using (StreamReader key = new StreamReader(typeof(DllChecker).Assembly.GetManifestResourceStream("DllChecker.key.xml")))
            {
                rsa.FromXmlString(key.ReadToEnd());
                // The false argument selects PKCS#1 v1.5 padding rather than OAEP, and the
                // decrypted bytes are read as UTF-8.
                return Encoding.UTF8.GetString(rsa.Decrypt(Convert.FromBase64String(encrypted), false));
            }
        }
    }
}
