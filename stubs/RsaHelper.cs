// Stand-in for the vendor's native encryption library, which can't be had: the version and the
// RSA encryption that the payment controls put into request_data. It encrypts for real with the
// public half of the key pair kept beside it (rsa_public.xml); the stand-in payment server holds
// the private half (rsa_private.xml).
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public static class RsaHelper
{
    const string Version = "RSA2048-1";

    /// <summary>Writes the library's version into outMsg; 0 on success, -1 when it does not fit in len.</summary>
    public static int GetVer(StringBuilder outMsg, int len)
    {
        return Put(outMsg, len, Version);
    }

    /// <summary>Writes the base64 of the RSA encryption (PKCS#1 v1.5) of the UTF-8 content into outMsg.</summary>
    public static int GetEnc(string content, StringBuilder outMsg, int len)
    {
        using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
        using (StreamReader key = new StreamReader(typeof(RsaHelper).Assembly.GetManifestResourceStream("rsa_public.xml")))
        {
            rsa.FromXmlString(key.ReadToEnd());
            return Put(outMsg, len, Convert.ToBase64String(rsa.Encrypt(Encoding.UTF8.GetBytes(content ?? ""), false)));
        }
    }

    static int Put(StringBuilder outMsg, int len, string value)
    {
        outMsg.Length = 0;
        if (value.Length >= len)
        {
            return -1;
        }
        outMsg.Append(value);
        return 0;
    }
}
