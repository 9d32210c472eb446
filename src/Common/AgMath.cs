/*
 * Provides half-up rounding helpers and a license check based on hardware identifiers. Every
 * rounding overload ends in System.Math.Round after a tiny upward nudge, and the decimal and float
 * versions go through double first. ToString turns a CPU and disk ID string into a code of four
 * dash-separated groups of four characters, each drawn from 0-9 and A-Z. GetString and GetByte map
 * each character, and GetABS reorders positions. IsReged derives that code from the two IDs and
 * compares it with a saved registration file or a supplied string; on a mismatch it shows a
 * RegForm dialog and applies a 15-day trial counted from the executable's creation time. InsertReg
 * writes the file that the first IsReged reads.
 */
using System;
using System.Text;
using System.IO;
using System.Windows.Forms;
namespace Obdabex.WinApp.Common
{
    /// <summary>
    /// 用于AgMath计算的类。
    /// </summary>
    public class AgMath
    {
        /// <summary>
        /// float转化为int
        /// </summary>
        /// <param name="single">float数</param>
        /// <returns>int</returns>
        public static int ToInt32(float single)
        {
            int entire;
            double fract;
            //判断结果是否大于等于0.5
            //如果是则取整数位加一
            //如果否则正常取整数位

            entire = Convert.ToInt32(single);
            fract = entire + 0.5;
            // Convert.ToInt32 rounds halves to even, so 2.5f first becomes 2; because 2 + 0.5
            // equals the input, 3 is returned. For 3.5f the conversion already gives 4, and 4.5
            // differs from 3.5, so 4 stays.
            if (fract == single) return (entire + 1);
            return entire;
        }
        /// <summary>
        /// 计算指定 Decimal 值舍入到最接近的整数的方法
        /// </summary>
        /// <param name="oldValue"></param>
        /// <returns></returns>
        public decimal Round(decimal oldValue)
        {
            // Resolves to the static decimal overload with zero decimal places.
            return Round(oldValue, 0);
        }
        /// <summary>
        /// 计算指定 Decimal 值舍入到指定小数位数的方法
        /// </summary>
        /// <param name="oldValue"></param>
        /// <param name="precisions"></param>
        /// <returns></returns>
        public static decimal Round(decimal oldValue, int precisions)
        {
            // Goes through double so that the 1e-8 nudge in Round(double, int) also applies to
            // decimals.
            return (Convert.ToDecimal(Round(Convert.ToDouble(oldValue), precisions)));
        }
        public static double Round(double oldValue)
        {
            return Round(oldValue, 0);
        }
        public static double Round(float oldValue, int precisions )
        {            
            // The inner rounding to five places drops float representation noise before the nudge.
            // 2.675f is stored slightly below 2.675; it rounds to 2.675 at five places, and after
            // adding 1e-8 it rounds to 2.68 at two places instead of 2.67.
            return System.Math.Round(System.Math.Round(oldValue, 5) + 1e-8, precisions);
        }

        public static double Round(double oldValue, int precisions)
        {
            // Math.Round rounds halves to even by default, so adding 1e-8 pushes exact halves
            // upward: 2.5 becomes 2.50000001 and rounds to 3, not 2. Values less than 1e-8 below a
            // half also round up.
            return System.Math.Round(oldValue + 1e-8, precisions);
        }

        #region 将CPU的号码转换为16位注册码
        /// <summary>
        /// 将CPU的号码转换为16位注册码
        /// </summary>
        /// <param name="str">原始注册码</param>
        /// <param name="isDefault">原始注册码是否已经转换为16个0~9,A~Z之间的字符</param>
        /// <returns></returns>
        public static string ToString(string str, bool isDefault)
        {

            // 已经转换为带分隔符的16位字符，则按规则合成注册码
            if (isDefault)
            {
                // With isDefault the input must be exactly four groups of four characters, such as
                // the output of the other branch; any other shape yields an empty string.
                string[] Data = str.Split('-');
                if (4 != Data.Length) return string.Empty;

                foreach (string strData in Data)
                {
                    if (strData.Length != 4) return string.Empty;
                }

                string result = string.Empty;

                // Point is the sum of the bytes of all 16 characters in the system default
                // encoding, cut to its last decimal digit. It therefore lies in 0 to 9 and shifts
                // every output character by the same amount.
                int Point = 0;
                byte[] bytes = System.Text.Encoding.Default.GetBytes(str.Replace("-", ""));
                foreach (byte by in bytes)
                {
                    Point += by;
                }
                //将点数切至个位
                Point = Convert.ToInt32(Point.ToString().Substring(Point.ToString().Length - 1, 1));
                //按照点数的末位和一定规则合成与末位不同的唯一的值
                for (int i = 0; i < 4; i++)
                {
                    // Each output group takes one character from every input group, and the
                    // positions rotate through GetABS. Pass 0 reads positions 3,1,0,2 of groups
                    // one to four, pass 1 reads 2,0,3,1, pass 2 reads 1,3,2,0 and pass 3 reads
                    // 0,2,1,3.
                    string tmp = GetString(Data[0].Substring(GetABS(4 - i - 1), 1), Point)
                        + GetString(Data[1].Substring(GetABS(4 - i - 3), 1), Point)
                        + GetString(Data[2].Substring(GetABS(4 - i - 4), 1), Point)
                        + GetString(Data[3].Substring(GetABS(4 - i - 2), 1), Point);
                    result += tmp + "-";
                }
                // Drops the dash appended after the last group, leaving the form
                // XXXX-XXXX-XXXX-XXXX.
                if (result.EndsWith("-")) result = result.Substring(0, result.Length - 1);
                return result;
            }
            // The raw path pads short input with a fixed suffix and keeps the first 16 characters.
            // It maps character i with offset i*3, so equal characters at different positions
            // usually map to different outputs.
            if (16 > str.Length)//用于生成注册码
            {
                str += "Agsoft软件注册信息功能模块";
            }
            //根据CPU ID截取16位
            str = str.Substring(0, 16);
            //插入分隔符规范格式
            string result1 = string.Empty;
            for (int i = 0; i < 16; i++)
            {
                // Dashes go before positions 4, 8 and 12, giving exactly the four-by-four shape
                // that the isDefault branch checks.
                if (4 == i || 8 == i || 12 == i)
                {
                    result1 += "-";
                }
                result1 += GetString(str.Substring(i, 1), i * 3);
            }
            // The raw path always ends by running the grouped transform once. IsReged wraps this
            // call in another ToString(..., true), so the expected key has that transform applied
            // twice.
            return ToString(result1, true);

        }
        /// <summary>
        /// Wraps a negative offset into 0 to 3 by adding 4 repeatedly, so -1 gives 3 and -3 gives
        /// 1; the offsets used here never go below -3.
        /// </summary>
        private static int GetABS(int i)
        {
            if (i < 0)
            {
                return GetABS(4 + i);
            }
            return i;
        }
        /// <summary>
        /// Adds the bytes of the character in the default encoding to point, so a character encoded
        /// as several bytes contributes all of them. The total is then mapped to one digit or
        /// capital letter; for example 'a' (97) with point 5 gives 102, which GetByte turns into
        /// 'L'.
        /// </summary>
        private static string GetString(string oldValue, int point)
        {
            byte[] bytes = System.Text.Encoding.Default.GetBytes(oldValue);
            int b = point;
            foreach (byte by in bytes)
            {
                b += by;
            }
            byte bb = GetByte(b);
            return System.Text.Encoding.Default.GetString(new byte[] { bb });

        }
        /// <summary>
        /// Shifts the value until it lies in '0'-'9' (48-57) or 'A'-'Z' (65-90): anything below 65
        /// moves up by 10, anything above 90 down by 26. So 40 becomes 50 ('2'), 60 becomes 70
        /// ('F') and 97 becomes 71 ('G'); with the non-negative inputs used here the loop ends and
        /// Convert.ToByte stays in range.
        /// </summary>
        private static byte GetByte(int i)
        {
            while (!(i >= 48 && i <= 57 || i >= 65 && i <= 90))
            {
                if (i < 65)
                {
                    i += 10;
                }
                else
                {
                    i -= 26;
                }

            }
            return Convert.ToByte(i);
        }
        #endregion

        #region 注册处理
        /// <summary>
        /// 软件注册状态结果检测
        /// </summary>
        /// <param name="programName">软件名称与注册文件名称相同（不含扩展名）</param>
        /// <param name="regString1">CPU ID</param>
        /// <param name="regString2">硬盘ID</param>
        /// <param name="strProductName">软件名称</param>
        /// <returns>true－成功，false－失败</returns>
        public static bool IsReged(string programName, string regString1, string regString2,string strProductName)
        {
            int dateC = 0;

            // The executable and the registration file are both looked up in the application's
            // startup folder under programName.
            string strPublicName = Application.StartupPath + "\\" + programName + ".exe";
            string strAppReg = Application.StartupPath + "\\" + programName + ".AgReg";

            DateTime DateN = DateTime.Now;
            DateTime DateC = File.GetCreationTime(strPublicName);

            // The executable's creation time serves as the install date for this clock check and
            // for the trial day count below.
            if (DateN.Ticks < DateC.Ticks)
            {
                Ag_WinSub.ShowError("系统时间在安装时间前！");
                Application.Exit();
            }

            if (File.Exists(strAppReg))
            {
                //用流的方法读取软件授权注册文件的内容
                FileStream fs1 = File.OpenRead(strAppReg);
                byte[] FileContents = new byte[fs1.Length];
                fs1.Read(FileContents, 0, FileContents.Length);
                fs1.Close();
                string str = Encoding.Default.GetString(FileContents);
                // The file's whole content, decoded with the same default encoding that InsertReg
                // writes with, must equal the code derived from the concatenated CPU and disk IDs.
                if (str == ToString(ToString(regString1 + regString2, false), true))
                {
                    return true;
                }
                else
                {
                    // TimeSpan.Days truncates, so 15 days and 23 hours counts as 15 and still
                    // passes the dateC > 15 test.
                    dateC = (DateN - DateC).Days;
                    RegForm window = new RegForm(programName, dateC, regString1, regString2,strProductName);
                    DialogResult r = window.ShowDialog();
                    // A dialog closed with OK counts as registered. Otherwise, once more than 15
                    // days have passed, an error is shown and the application is asked to exit.
                    if (DialogResult.OK == r) return true;
                    if (dateC > 15)
                    {
                        Ag_WinSub.ShowError("试用期15天已过，请注册！");
                        Application.Exit();
                    }
                    return false;
                }               
            }
            else
            {
                // Without a registration file the dialog is still shown, but the method returns
                // true in every case. Only a non-OK result after more than 15 days triggers the
                // exit request.
                dateC = (DateN - DateC).Days;
                RegForm window = new RegForm(programName, dateC, regString1, regString2,strProductName);
                DialogResult r = window.ShowDialog();
                if (DialogResult.OK != r && 15 < dateC)
                {
                    Ag_WinSub.ShowError("试用期15天已过，请注册！");
                    Application.Exit();
                }
                return true;
            }
        }
        public static void InsertReg(string strReg, string programName)
        {
            string strAppReg = Application.StartupPath + "\\" + programName + ".AgReg";
            // Any previous file is deleted first, so the new content fully replaces it with no old
            // bytes left past its end.
            if (File.Exists(strAppReg)) File.Delete(strAppReg);
            FileStream fs = File.Create(strAppReg);
            byte[] tmp = Encoding.Default.GetBytes(strReg);
            fs.Write(tmp, 0, tmp.Length);
            fs.Close();
        }
        /// <summary>
        /// Uses the same trial and comparison logic as the other IsReged, but the expected key
        /// comes from strReg instead of the file. ifSucceed is forwarded to the dialog's IfSucceed
        /// event before the dialog is shown.
        /// </summary>
        public static bool IsReged(string programName, string strReg, string regString1, string regString2, string strProductName,EventHandler ifSucceed)
        {
            int dateC = 0;

            string strPublicName = Application.StartupPath + "\\" + programName + ".exe";

            DateTime DateN = DateTime.Now;
            DateTime DateC = File.GetCreationTime(strPublicName);

            if (DateN.Ticks < DateC.Ticks)
            {
                Ag_WinSub.ShowError("系统时间在安装时间前！");
                Application.Exit();
            }
            if (strReg == ToString(ToString(regString1 + regString2, false), true))
            {
                return true;
            }
            else
            {
                dateC = (DateN - DateC).Days;
                RegForm window = new RegForm(programName, dateC, regString1, regString2, strProductName);

                window.IfSucceed += new EventHandler(ifSucceed.Invoke);
                DialogResult r = window.ShowDialog();
                if (DialogResult.OK == r) return true;
                if (dateC > 15)
                {
                    Ag_WinSub.ShowError("试用期15天已过，请注册！");
                    Application.Exit();
                }
                return false;
            }           
        }
        #endregion        
    }
}
