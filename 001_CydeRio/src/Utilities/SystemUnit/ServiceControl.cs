using System;
using System.Diagnostics;
using System.ServiceProcess;

using Microsoft.Win32;

namespace CydeRio.Utilities.SystemUnit
{
    /// <summary>
    /// サービスの起動状態
    /// </summary>
    public enum Service_Start
    {
        stop = 0,
        run = 1
    }

    /// <summary>
    /// Windowsサービスの状態確認・起動・停止・スタートアップ種別の変更
    /// </summary>
    class ServiceControl
    {
        //Private変数
        private static ServiceControl instance;

        // 製品サービス名の先頭
        private const string ASF_SERVICE_PREFIX = "ASF950";
        // PPS有効フラグの保存先
        private const string PPS_REG_KEY = @"Software\WOW6432Node\Lorvolin\ASF950";
        private const string PPS_REG_VALUE = "PpsEnable";
        // サービス起動・停止の待ち時間
        private static readonly TimeSpan WAIT_TIME = TimeSpan.FromSeconds(30);

        //インスタンス取得
        public static ServiceControl Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ServiceControl();
                }
                return instance;
            }
        }

        /// <summary>
        /// サービスの起動状態を返します。
        /// </summary>
        /// <returns>0:停止 1:起動中 -1:それ以外（遷移中・サービスなし）</returns>
        public int ServiceStartCheck(string svc)
        {
            try
            {
                using (ServiceController sc = new ServiceController(svc))
                {
                    if (sc.Status == ServiceControllerStatus.Stopped)
                    {
                        return (int)Service_Start.stop;
                    }
                    if (sc.Status == ServiceControllerStatus.Running)
                    {
                        return (int)Service_Start.run;
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
            }
            // -1 covers pending and paused states and any exception, such as an unknown service
            // name.
            return -1;
        }

        /// <summary>
        /// サービスを起動し、起動完了まで待ちます。
        /// </summary>
        public bool ServiceStart(string svc)
        {
            try
            {
                using (ServiceController sc = new ServiceController(svc))
                {
                    if (sc.Status != ServiceControllerStatus.Running)
                    {
                        sc.Start();
                        // If the service is not running within 30 seconds, WaitForStatus throws,
                        // and the method returns false even though the start may still finish
                        // later.
                        sc.WaitForStatus(ServiceControllerStatus.Running, WAIT_TIME);
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// サービスを停止し、停止完了まで待ちます。
        /// </summary>
        public bool ServiceStop(string svc)
        {
            try
            {
                using (ServiceController sc = new ServiceController(svc))
                {
                    if (sc.Status != ServiceControllerStatus.Stopped)
                    {
                        sc.Stop();
                        // The same 30-second limit applies here. A timeout returns false while the
                        // service may still be stopping.
                        sc.WaitForStatus(ServiceControllerStatus.Stopped, WAIT_TIME);
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// スタートアップ種別を自動にします。
        /// </summary>
        public bool ServiceChangeToAuto(string svc)
        {
            return startModeSet(svc, "auto");
        }

        /// <summary>
        /// スタートアップ種別を手動にします。
        /// </summary>
        public bool ServiceChangeToDemand(string svc)
        {
            return startModeSet(svc, "demand");
        }

        /// <summary>
        /// 製品のサービスが一つでも起動中か確認します。
        /// </summary>
        /// <returns>1:起動中あり 0:起動中なし -1:確認できない</returns>
        public int serviceRunningCheck()
        {
            try
            {
                foreach (ServiceController sc in ServiceController.GetServices())
                {
                    using (sc)
                    {
                        // The prefix match ignores case. Any state other than Stopped counts as
                        // running, including start/stop pending and paused, so a service that is
                        // still shutting down returns 1.
                        if (sc.ServiceName.StartsWith(ASF_SERVICE_PREFIX, StringComparison.OrdinalIgnoreCase)
                            && sc.Status != ServiceControllerStatus.Stopped)
                        {
                            return 1;
                        }
                    }
                }
                return 0;
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
                return -1;
            }
        }

        /// <summary>
        /// PPS（人物検索）が有効か確認します。
        /// </summary>
        public bool PpsEnableCheck()
        {
            try
            {
                using (RegistryKey regKey = Registry.LocalMachine.OpenSubKey(PPS_REG_KEY))
                {
                    // The value must be stored as the string "1". A DWORD 1 becomes null through
                    // the "as string" cast, so it reads as disabled, as does a missing key or
                    // value.
                    return regKey != null && "1".Equals(regKey.GetValue(PPS_REG_VALUE) as string);
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// PPS（人物検索）を有効にします。
        /// </summary>
        public void PpsEnableSet()
        {
            try
            {
                // CreateSubKey creates the whole path if needed. Failures such as missing HKLM
                // write rights are only logged, and the caller is not told.
                using (RegistryKey regKey = Registry.LocalMachine.CreateSubKey(PPS_REG_KEY))
                {
                    regKey.SetValue(PPS_REG_VALUE, "1");
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
            }
        }

        // sc.exe でスタートアップ種別を変更
        private bool startModeSet(string svc, string mode)
        {
            try
            {
                // sc.exe needs a space after "start=", and the name is quoted so names with spaces
                // stay one argument. Success is judged only by exit code 0.
                ProcessStartInfo psi = new ProcessStartInfo("sc.exe", "config \"" + svc + "\" start= " + mode);
                psi.UseShellExecute = false;
                psi.CreateNoWindow = true;
                using (Process p = Process.Start(psi))
                {
                    // This waits with no timeout, so a hung sc.exe blocks the caller.
                    p.WaitForExit();
                    return p.ExitCode == 0;
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
                return false;
            }
        }
    }
}
