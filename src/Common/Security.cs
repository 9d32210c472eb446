/*
 * Turns a password of up to 20 characters into a fixed-length scrambled string and back, and reads
 * processor details through WMI. encrypt pads the password to 40 characters and swaps characters
 * in a loop whose count comes from the ASCII sum and the length. It frames the result with that
 * count and the length. Explain reads those two numbers back, undoes the swaps in reverse order
 * and strips the padding. HaveRight builds a text description of each processor.
 */
using System;
using System.Text;
using System.Management;
using System.Windows.Forms;
namespace Obdabex.WinApp.Common
{
    /// <summary>
    /// 加密算法
    /// </summary>
    public class Security
    {
        public const string REG_LicenceNO = "Obdabex_LicenceNO";
        # region "加密"
        /// <summary>
        /// Passwords shorter than 3 characters first get a fixed 9-character prefix, so from then
        /// on passwordLeng is the padded length; anything longer than 20 throws.
        /// </summary>
        public static string encrypt(string password)
        {

            string Appended = "agso2t3s4h5n61s7fti8thew9orldxyzqplmvxw94";

            int passwordLeng = password.Length;
            if (passwordLeng < 3)
            {
                password = "83A92B8CD" + password;
                passwordLeng = password.Length;
            }
            if (passwordLeng > 20)
            {
                throw new Exception("密码长度不合适，应该是3-20个字符。");
            }
            byte[] bytes = new ASCIIEncoding().GetBytes(password);
            int ascc = 0;
            //   对字符的阿斯科代码求和
            foreach (byte by in bytes)
            {
                ascc += by;
            }
            // The shuffle count is the second decimal digit of the byte sum, or 3 when that digit
            // is 0, so it is always 1 to 9. For example "abc" sums to 294, giving 9. ASCIIEncoding
            // turns non-ASCII characters into '?' before summing.
            string secondDigit = ascc.ToString().Substring(1, 1);
            //   取和的第二位，为0时取3

            if (secondDigit == "0")
            {
                ascc = 3;
            }
            else
            {
                ascc = System.Int32.Parse(secondDigit);
            }
            //   取（40-字符长度）位的定义文本

            password = password + Appended.Substring(passwordLeng, 40 - passwordLeng);
            //   按位传入字符数组
            String[] chars = new string[40];
            int z1;
            // At this point the password has been filled up to 40 characters from the fixed
            // string, starting at its own length.
            for (z1 = 0; z1 < 40; z1++)
            {

                chars[z1] = password.Substring(z1, 1);
            }
            //   对传入字符数组按求和所取的数值进行循环遍历

            string tmp = string.Empty;
            //   用于临时交换数据
            int q1, w1;
            // Runs max(ascc, passwordLeng) passes. Pass q1 swaps the 15-character window at 0 with
            // the window at q1, and q1 + w1 is at most 19 + 14 = 33, inside the 40 slots.
            for (q1 = 0; q1 < ascc || q1 < passwordLeng; q1++)
            {
                for (w1 = 0; w1 < 15; w1++)
                {

                    tmp = chars[w1];
                    chars[w1] = chars[q1 + w1];

                    chars[q1 + w1] = tmp;

                }
            }
            //调整后的字符数组按位赋值到字符串
            password = string.Empty;
            int q;
            // The output is the shuffle digit, the first 20 scrambled characters, the length in
            // one or two digits and the last 20, so "abc" yields 1 + 20 + 1 + 20 = 42 characters
            // and lengths 10 to 20 yield 43.
            for (q = 0; q < 40; q++)
            {

                password = password + chars[q];
            }
            //   求和所取的数值、调整后密文的前20位、密码长度、调整后密文的后20位形成真正的密文
            return ascc.ToString() + password.Substring(0, 20) + passwordLeng.ToString() + password.Substring(20, 20);
        }
        #endregion
        #region "解密"
        public static string Explain(string password)
        {
            {
                try
                {
                    // Only the 42- and 43-character layouts that encrypt produces are accepted;
                    // the total length tells whether the length field at index 21 has one or two
                    // digits.
                    if (password.Length != 42 && password.Length != 43)
                    {

                        throw new Exception("错误的密码！");
                    }

                    int ascc = System.Int32.Parse(password.Substring(0, 1));
                    int passwordLeng = 0;
                    //密码长度
                    if (password.Length == 42)
                    {
                        passwordLeng = System.Int32.Parse(password.Substring(21, 1));
                        password = password.Substring(1, 20) + password.Substring(22, 20);
                    }
                    else
                    {
                        passwordLeng = System.Int32.Parse(password.Substring(21, 2));
                        password = password.Substring(1, 20) + password.Substring(23, 20);
                    }

                    //   按位传入字符数组
                    string[] chars = new string[40];
                    int z1;
                    for (z1 = 0; z1 < 40; z1++)
                    {

                        chars[z1] = password.Substring(z1, 1);
                    }
                    //   对传入字符数组按求和所取的数值进行反向循环遍历
                    int lengthx = Math.Max(ascc, passwordLeng);
                    string tmp = string.Empty;
                    //   用于临时交换数据
                    int q1, w1;
                    // Each swap is its own inverse, so running the same passes with both loops
                    // reversed restores the original order; max(ascc, passwordLeng) equals the
                    // pass count in encrypt.
                    for (q1 = lengthx - 1; q1 >= 0; q1 += -1)
                    {
                        for (w1 = 14; w1 >= 0; w1 += -1)
                        {

                            tmp = chars[w1];
                            chars[w1] = chars[q1 + w1];

                            chars[q1 + w1] = tmp;

                        }
                    }
                    //   调整后的字符数组按位赋值到字符串
                    password = string.Empty;
                    int q;
                    for (q = 0; q < 40; q++)
                    {

                        password = password + chars[q];
                    }
                    //  截取文本长度
                    password = password.Substring(0, passwordLeng);

                    // After the text is cut back to the stored length, this removes the prefix
                    // that encrypt adds to short passwords.
                    if (password.StartsWith("83A92B8CD"))
                        password = password.Replace("83A92B8CD", "");
                    return password;
                }
                catch (Exception ex)
                {
                    // Any failure, including parse errors on a malformed string, is rethrown as a
                    // plain Exception whose message appends the original one.
                    throw new Exception ("错误的密码！"+ex.Message);
                }
            }
        }
        #endregion

        #region "获取CPU信息"
        /// <summary>
        /// 获取CPU的制造商、型号与序列号
        /// </summary>
        /// <param name="strProcessorID">获得的CPU信息</param>
        /// <returns>始终返回true</returns>
        public static bool HaveRight(out string strProcessorID)
        {
            strProcessorID = "";
            // Each Win32_Processor instance adds its manufacturer, name and serial number to the
            // text, one processor per line; the method returns true whenever it does not throw.
            ManagementObjectSearcher MyCpu = new ManagementObjectSearcher("SELECT * FROM Win32_Processor");

            foreach (ManagementObject Mobject in MyCpu.Get())
            {
                strProcessorID += "制造商:" + Mobject["Manufacturer"].ToString();
                strProcessorID += "型号:" + Mobject["Name"].ToString();
                strProcessorID += "序列号:" + Mobject["SerialNumber"].ToString() + "\n";

            }
            return true;
        }
        #endregion
    }
}
