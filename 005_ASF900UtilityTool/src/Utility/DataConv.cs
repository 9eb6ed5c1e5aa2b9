/*
 * Turns the first eight or four bytes of an array into an unsigned integer, reading them most
 * significant byte first. Any exception, such as one from an array that is too short, is printed
 * to the console and the method returns 0.
 */
using System;
using Npgsql;
using System.Windows;
using System.ServiceProcess;

namespace ASF900UtilityTool.Utility
{
    class DataConv
    {
        private static DataConv instance;
        public static DataConv Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DataConv();
                }
                return instance;
            }
        }
        /// <summary>
        /// バイト配列を64bit整数値に変換する
        /// </summary>
        /// <param name="a"></param>
        /// <returns></returns>
        public ulong ConvToUInt64(byte[] a)
        {
            ulong u = 0;
            try
            {
                // Each byte is scaled by the power of 256 matching its position. For example,
                // {0,0,0,0,0,0,1,2} gives 1*256+2 = 258. Bytes after index 7 are ignored, and
                // fewer than eight bytes throw, which yields 0.
                u = ((ulong)a[0] * 256 * 256 * 256 * 256 * 256 * 256 * 256) +
                ((ulong)a[1] * 256 * 256 * 256 * 256 * 256 * 256) +
                ((ulong)a[2] * 256 * 256 * 256 * 256 * 256) +
                ((ulong)a[3] * 256 * 256 * 256 * 256) +
                ((ulong)a[4] * 256 * 256 * 256) +
                ((ulong)a[5] * 256 * 256) +
                ((ulong)a[6] * 256) + a[7];
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            return u;
        }
        /// <summary>
        /// バイト配列を32bit整数値に変換する
        /// </summary>
        /// <param name="a"></param>
        /// <returns></returns>
        public uint ConvToUInt32(byte[] a)
        {
            uint u = 0;
            try
            {
                // Same rule for four bytes: {0,0,1,0} gives 256, and {1,0,0,0} gives 16777216.
                u = (uint)a[0] * 256 * 256 * 256 + (uint)a[1] * 256 * 256 + (uint)a[2] * 256 + (uint)a[3];
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            return u;
        }
    }
}
