/*
 * Provides licensing checks for the program, using the registry under HKEY_CURRENT_USER as its
 * only persistent state. IsRegistered reads the stored code, unscrambles it with DecodeString and
 * compares it with a value that CalcSerial derives from the device owner name. ValidateSerial
 * writes a code back, and GetEvaluateDays records a first-use date and counts down a 30-day trial
 * from it. Every stored value passes through EncodeString on write and DecodeString on read, so
 * the two must stay exact inverses.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using Microsoft.WindowsMobile.Status;

namespace ObneZo
{
    class LicenseMgr
    {
        /// <summary>
        /// Native device ID call: the application data bytes are mixed into the ID written to the
        /// output buffer, and the byte count comes back through the out parameter.
        /// </summary>
        [DllImport("coredll.dll")]
        static extern int GetDeviceUniqueID([In, Out]byte[] appdata, int cbApplictionData, int dwDeviceIDVersion, [In, Out]byte[] deviceIDOuput, out uint pcbDeviceIDOutput);
        
        private static byte[] GetDeviceIDBytes(string AppString)
        {
            // Each character is cast to a byte, which keeps only its low 8 bits, so the array has
            // one byte per character.
            byte[] AppData = new byte[AppString.Length];
           
            // Convert the string to byte array
            for (int i = 0; i < AppString.Length; i++)
            {
                AppData[i] = (byte)AppString[i];
            }

            // AppData length
            int AppDataSize = AppData.Length;

           
            // A 20-byte output buffer is used with device ID version 1.
            const int BufferSize = 20;
            byte[] DeviceOutput = new byte[BufferSize];    // our returned value

            uint nbBytesReturned;
            // Call coredll.dll 
            GetDeviceUniqueID(AppData, AppDataSize, 1, DeviceOutput, out nbBytesReturned);

            return DeviceOutput;
        }

        /// <summary>
        /// Uses a fixed application string, so one device gives the same ID on every call; each
        /// appended byte becomes two uppercase hex digits, with a dash before every appended byte
        /// except the first.
        /// </summary>
        public static string GetDeviceID()
        {
            byte[] DeviceOutput = GetDeviceIDBytes("RenvotoMobile");

            // To hex string
            StringBuilder sbDeviceIDHex = new StringBuilder();

            for (int i = 0; i < DeviceOutput.Length; i++)
              {
                  if ((i)%(4) == 0)
                  {
                   if (i != 0)
                      {
                          sbDeviceIDHex.Append("-");
                      }
                  sbDeviceIDHex.Append(string.Format("{0:X2}", DeviceOutput[i]));                        
                  }
              }                      
            
            return sbDeviceIDHex.ToString();
        }

        //owner validation
        public static string GetOwnerName()
        {
            // Reads the owner name from the Windows Mobile system state.
            string strName = SystemState.OwnerName;
            
            return strName;
        }

        //valid serial:  character sum of the first and last five characters *3 + 960

        public static uint CalcSerial(string DUI)
        {
            // The input must not be empty, because the do-while loop reads index 0 before it
            // checks the length; IsRegistered tests the owner length before calling here.
            string DUIValid;
            // Names longer than 10 characters keep only characters 0-4 and the last five; a
            // 12-character name uses indices 0-4 and 7-11, while a name of 10 or fewer characters
            // is used whole.
            if (DUI.Length > 10)
            {
                DUIValid = DUI.Substring(0, 5) + DUI.Substring(DUI.Length - 5);
            }
            else
            {
                DUIValid = DUI;
            }            

            char c;
            uint sum = 0;
            int i = 0;
            do
            {
                c = DUIValid[i];
                sum += c;
                i++;
            }
            while (i < DUIValid.Length);

            // Example: "ABC" sums to 65+66+67 = 198, and 198*3 + 960 = 1554.
            sum *= 3;
            sum += 960;
            
            return sum;
        }

       
        /// <summary>
        /// Returns true only when the stored code decodes to a positive integer that equals
        /// CalcSerial of the owner name.
        /// </summary>
        public static bool IsRegistered()
        {
            int serial = 0;

            string strCode;
            try
            {
                // A missing value defaults to "0", which later counts as unregistered.
                strCode = (string)Registry.GetValue("HKEY_CURRENT_USER\\ObneZo", "Code", "0");
                strCode = LicenseMgr.DecodeString(strCode);

                serial = System.Convert.ToInt32(strCode);
            }

            catch (Exception e)
            {
                //reset
                serial = -1;
            }

            // An unreadable or unparsable code is replaced with an encoded "0", so the next read
            // parses cleanly.
            if (serial < 0)
            {
                //init
                try
                {
                    string scode = "0";
                    scode = LicenseMgr.EncodeString(scode);

                    Registry.SetValue("HKEY_CURRENT_USER\\ObneZo", "Code", scode);
                }
                catch (Exception ex)
                {
                    serial =  -1;
                    MessageBox.Show("Failed to acess registry! err:" + ex.ToString(),
                         "ObneZo");
                }
            }
            

            // Zero, the default and reset value, never counts as registered.
            if (serial <= 0)
            {
                return false;
            }

            string owner = GetOwnerName();
            if (owner.Length < 1)
            {
               
                return false;
            }
            uint validserial = CalcSerial(owner);

            // Widening to long compares the unsigned computed value with the signed stored one
            // without wrapping.
            if ( ((long)validserial) == serial)
            {
               
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the remaining trial days, from 30 down to 0, counted from the first-use date
        /// stored in the registry.
        /// </summary>
        public static int GetEvaluateDays()
        {
            DateTime regDate = System.DateTime.Now;
            bool bInit = false;
            try
            {
                string strDate = ((String)Registry.GetValue("HKEY_CURRENT_USER\\ObneZo", "Date", "0"));

                strDate = LicenseMgr.DecodeString(strDate);
                                 
                regDate = System.Convert.ToDateTime(strDate);                
            }
            catch (Exception e)
            {
                regDate = System.DateTime.Now;
                bInit = true;
            }


            // On first use, or when the stored date cannot be read, the current time becomes the
            // recorded start date.
            if(bInit == true)
            {
            try
            {
                string strDate = regDate.ToString();

                strDate = LicenseMgr.EncodeString(strDate);
                Registry.SetValue("HKEY_CURRENT_USER\\ObneZo", "Date", strDate);
            }
            catch (Exception ex)
            {
               
                MessageBox.Show("Failed to acess registry! err:" + ex.ToString(),
                    "ObneZo");
            }

            }
                     

            TimeSpan span = System.DateTime.Now - regDate;
            // Partial days are truncated: 12.7 elapsed days gives 12, so 18 days remain.
            int nYear = (int) span.TotalDays;         

            // A start date in the future or more than 30 days back gives 0.
            if ((nYear < 0) || (nYear > 30))
            {
                return 0;
            }
            else
            {
                return ( 30 - nYear);
            }
        }

        /// <summary>
        /// Stores the code that IsRegistered later checks; negative input is saved as 0, which
        /// reads back as unregistered.
        /// </summary>
        public static void ValidateSerial(int serial)
        {
            if (serial < 0)
            {
                serial = 0;
            }

            try
            {
                string ss = serial.ToString();
                ss = LicenseMgr.EncodeString(ss);
                
                Registry.SetValue("HKEY_CURRENT_USER\\ObneZo", "Code", ss);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Failed to acess registry! err:" + ex.ToString(),
                    "ObneZo");
            }
        }

        /// <summary>
        /// Writes the odd-indexed characters first, then the even-indexed ones; "12345" becomes
        /// "24135". Strings shorter than 2 characters are returned unchanged.
        /// </summary>
        public static string EncodeString(string strSrc)
        {
            if (strSrc.Length < 2)
            {
                return strSrc;
            }

            char[] strResultChr = strSrc.ToCharArray();
            int iDex = 0;

            for (int i = 1; i <strSrc.Length; i+=2)
            {
                strResultChr[iDex++] = strSrc[i];
            }

            for (int i = 0; i < strSrc.Length; i += 2)
            {
                strResultChr[iDex++] = strSrc[i];
            }

            return new String(strResultChr);
        }

        /// <summary>
        /// Reverses EncodeString: the first half goes back to the odd positions and the rest to the
        /// even positions, so "24135" becomes "12345".
        /// </summary>
        public static string DecodeString(string strSrc)
        {
            if (strSrc.Length < 2)
            {
                return strSrc;
            }

            char[] strResultChr = strSrc.ToCharArray();


            // Length/2 rounded down equals the number of odd indices, which EncodeString placed
            // first, for both even and odd lengths.
            int iHalfLen = strSrc.Length / 2;

            for (int i = 0; i < strSrc.Length; i++)
            {
                if (i < iHalfLen)
                {
                    strResultChr[i * 2 + 1] = strSrc[i];
                }
                else
                {
                    strResultChr[(i - iHalfLen) * 2] = strSrc[i];
                }
            }

            return new String(strResultChr);
        }
    
    }
}
