/*
 * Returns a file's length and computes MD5 hashes of a file or of a UTF-8 string as lowercase hex
 * text. FileSize and FileMd5 wrap any failure in a new Exception that carries only the original
 * message.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;
namespace Util.IO
{
    public static class File
    {
        /// <summary>
        /// 获取文件大小
        /// </summary>
        public static long FileSize(string input)
        {
            FileInfo fi = null;

            try
            {
                fi = new FileInfo(input);
                return fi.Length;
            }
            catch (System.Exception e)
            {
                throw new System.Exception("FileSize () fail, error:" + e.Message);
            }
        }

        /// <summary>
        /// 获取文件的md5码
        /// </summary>
        public static string FileMd5(string input)
        {
            try
            {
                var file = new FileStream(input, FileMode.Open, FileAccess.Read);

                MD5 md5 = new MD5CryptoServiceProvider();
                var retVal = md5.ComputeHash(file);
                file.Close();
                var sb = new StringBuilder();
                for (int i = 0; i < retVal.Length; i++)
                {
                    // "x2" writes each of the 16 hash bytes as two lowercase hex digits, giving 32
                    // characters; byte 10 becomes "0a".
                    sb.Append(retVal[i].ToString("x2"));
                }
                return sb.ToString();
            }
            catch (System.Exception e)
            {
                throw new System.Exception("GetMD5HashFromFile () fail, error:" + e.Message);
            }
        }

        /// <summary>
        /// md5 32位 string
        /// </summary>
        public static string StringMd5(string source)
        {
            MD5 md5 = new MD5CryptoServiceProvider();
            //将字符串以字节数组的形式储存
            byte[] sor = Encoding.UTF8.GetBytes(source);
            //返回字节数组结果
            byte[] result = md5.ComputeHash(sor);
            //销毁对象
            md5.Clear();
            string strbul = string.Empty;
            //通过循环转成字符串
            for (int i = 0; i < result.Length; i++)
            {
                // Convert.ToString with base 16 drops leading zeros, so PadLeft restores them: 5
                // gives "5" and becomes "05". The output matches FileMd5's lowercase format.
                strbul += System.Convert.ToString(result[i], 16).PadLeft(2, '0');
            }

            //补足32位
            strbul = strbul.PadLeft(32, '0');

            return strbul;
        }
    }
}
