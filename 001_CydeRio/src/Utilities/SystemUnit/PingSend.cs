/*
 * Checks whether a host answers a single ICMP echo request, logging either the reply details or
 * the failure status to the console.
 */
using System;
using System.Net.NetworkInformation;

namespace CydeRio.Utilities.SystemUnit
{
    class PingSend
    {
        //Private変数
        private static PingSend instance;

        //インスタンス取得
        public static PingSend Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PingSend();
                }
                return instance;
            }
        }
        #region PingSend関連

        //Ping送信
        public bool pingCheck(string ipa)
        {
            bool ret = false;
            bool ping_chk = false;

            // Send accepts a host name or address string and waits for Ping's default timeout. Any
            // status other than Success, such as a timeout, returns false.
            Ping p = new Ping();
            PingReply reply = p.Send(ipa);

            switch (reply.Status)
            {
                case IPStatus.Success:
                    {
                        Console.WriteLine("Reply from {0}:bytes={1} time={2}ms TTL={3}",
                            reply.Address, reply.Buffer.Length,
                            reply.RoundtripTime, reply.Options != null ? reply.Options.Ttl.ToString() : "");
                        ping_chk = true;
                    }
                    break;
                default:
                    {
                        Console.WriteLine("Ping送信に失敗。({0})", reply.Status);
                    }
                    break;
            }
            p.Dispose();

            //戻り値の判定
            ret = ping_chk;

            return ret;
        }
        #endregion
    }
}
