using System;
using System.Text;

namespace VelraTro.Common.DEncrypt
{
    public static class MD5
    {
        /// <summary>
        /// Hex MD5 digest of the text's UTF-8 bytes.
        /// </summary>
        public static string Encrypt(string text)
        {
            return Convert.ToHexString(System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(text)));
        }
    }
}
