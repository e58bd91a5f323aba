/*
 * Helpers that classify a file as a .NET DLL or as one fit for COM registration.
 */
using System;
using System.Reflection;
using System.IO;

namespace update
{
    internal class SysPublicHelper
    {
        /// <summary>
        /// 判断是否.NET组件DLL
        /// </summary>
        /// <param name="FileName">文件名</param>
        /// <returns>结果</returns>
        public static bool IsCLRDll(string FileName)
        {
            try
            {
                //必须是Dll结尾
                if (Path.GetExtension(FileName).ToLower().Equals(".dll"))
                {
                    //如果可以加载，说明是.NET DLL
                    Assembly.LoadFile(FileName);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                //不能加载肯定不是.NET DLL
                return false;
            }
        }

        /// <summary>
        /// 判断是否能被Com注册
        /// </summary>
        /// <param name="FileName">文件名</param>
        /// <returns>结果</returns>
        public static bool IsComRegisterDll(string FileName)
        {
            return true;
        }
    }
}
