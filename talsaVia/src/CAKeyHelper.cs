/*
 * Talks to a hardware key through a COM control created once from its CLSID and shared by all
 * calls. VerifyPin checks a PIN only after IsHaveKey has confirmed a key. The public IsHaveKey
 * overload also hands back the serial number it read.
 */
using System;
using FTCOMLib;

namespace talsaVia
{
    public class CAKeyHelper
    {
        private static FTCOMCtrl CAKeyObj = (FTCOMCtrl)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("BFE40BC3-0B0E-4DB1-9DAE-9705EAACCD4D")));

        /// <summary>
        /// 验证密钥
        /// </summary>
        /// <param name="Pin"></param>
        /// <returns></returns>
        public static short VerifyPin(string Pin)
        {
            // Returns 0 when the control reports 0, -1 for any other result, and -2 when no key is
            // present or a call throws.
            try
            {
                if (IsHaveKey())
                {
                    int result = CAKeyObj.FTPinVerify(Pin);
                    if (result == 0x0)
                    {
                        return 0;
                    }
                    return -1;
                }
                return -2;
            }
            catch
            {
                return -2;
            }
        }
        /// <summary>
        /// 判断当前是否有硬件密钥
        /// </summary>
        /// <returns></returns>
        private static bool IsHaveKey()
        {
            try
            {
                string _Result = CAKeyObj.FTGetKeySN();
                // Only the strings "error" and "-2" mean no key; any other serial, even an empty
                // one, counts as present.
                if (_Result == "error" || _Result == "-2")
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        public static bool IsHaveKey(out string keysn)
        {
            try
            {
                string _Result = CAKeyObj.FTGetKeySN();
                keysn = _Result;
                if (_Result == "error" || _Result == "-2")
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch
            {
                // The out value is "error" on an exception, the same as the control's own no-key
                // answer.
                keysn = "error";
                return false;
            }
        }
    }
}
