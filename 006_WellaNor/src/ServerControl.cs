using System;

namespace WellaNor
{
    /// <summary>
    /// The status defaults to OK, because OK is the enum's zero value. With no constructor,
    /// DetectedDttm starts at DateTime.MinValue and FileContents starts as null.
    /// </summary>
    public class FailureInfo
    {
        public enum E_FSTS
        {
            /// <summary>
            /// OK
            /// </summary>
            OK = 0,
            /// <summary>
            /// 未検出（OK と同じ値：回復後も再び検出する）
            /// </summary>
            NONE = OK,
            /// <summary>
            /// 異常
            /// </summary>
            ERR
        }
        /// <summary>
        /// 故障状態
        /// </summary>
        public E_FSTS FailureStatus { get; set; }

        /// <summary>
        /// 故障検出日時
        /// </summary>
        public DateTime DetectedDttm { get; set; }

        /// <summary>
        /// 記録ファイル本体
        /// </summary>
        public string FileContents { get; set; }
    }

    /// <summary>
    /// Both timestamps start at DateTime.MinValue, which is the value to compare against when
    /// checking whether a time has been set. FileContents starts as null.
    /// </summary>
    public class EventInfo
    {
        /// <summary>
        /// 事象検出可否トリガー：連続3回検知したら=1
        /// </summary>
        public int DetectCount { get; set; }

        /// <summary>
        /// 事象を検知した日時
        /// </summary>
        public DateTime DetectedDttm { get; set; }

        /// <summary>
        /// 事象に対する対応が完了した日時
        /// </summary>
        public DateTime DataRecoverDttm { get; set; }

        /// <summary>
        /// 記録ファイル本体
        /// </summary>
        public string FileContents { get; set; }

        /// <summary>
        /// 初期化
        /// </summary>
        public EventInfo()
        {
            this.DetectCount    = 0;
            this.DetectedDttm   = DateTime.MinValue;
            this.DataRecoverDttm= DateTime.MinValue;

        }
    }


    /// <summary>
    /// サーバー状態格納クラス
    /// </summary>
    public class ServerControl
    {
        /// <summary>
        /// 種別   0:不定、1:FM_NODE、2:BROKER
        /// </summary>
        public int NodeType { get; set; }

        /// <summary>
        /// IPアドレス
        /// </summary>
        public string IPAddr { get; set; }

        /// <summary>
        /// IPポート
        /// </summary>
        public string IPPort { get; set; }

        /// <summary>
        /// 装置名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// DATA ID
        /// </summary>
        public string DataID { get; set; }

        /// <summary>
        /// 状態 0:STOP、1:OK、2:NG、3:FEILURE ERROR
        /// </summary>
        public int Status { get; set; }

        /// <summary>
        /// HTTP通信エラーカウント
        /// </summary>
        public int HttpErrCount { get; set; }

        //--------------------------------

        /// <summary>
        /// PC故障イベント
        /// </summary>
        public FailureInfo  FailPCReset { get; set; }

        /// <summary>
        /// MDDB故障イベント
        /// </summary>
        public FailureInfo  FailMDDBCrash { get; set; }

        /// <summary>
        /// DB故障イベント
        /// </summary>
        public FailureInfo  FailDBCrash { get; set; }

        /// <summary>
        /// MDDB修復完了イベント
        /// </summary>
        public EventInfo    EvMDDBRepair { get; set; }

        /// <summary>
        /// DB修復完了イベント
        /// </summary>
        public EventInfo    EvDBRepair { get; set; }

        /// <summary>
        /// 軸データ受信復旧イベント
        /// </summary>
        public EventInfo    EvSystemRecover { get; set; }

        /// <summary>
        /// 起動実行イベント
        /// </summary>
        public EventInfo    EvSystemExecuted { get; set; }

        /// <summary>
        /// MDDB修復実施中確認
        /// </summary>
        public EventInfo    EvMDDBRepairStart { get; set; }

        /// <summary>
        /// DB修復実施中確認
        /// </summary>
        public EventInfo    EvDBRepairStart { get; set; }

        /// <summary>
        /// PageFiles.txtの中身
        /// </summary>
        public EventInfo EvPageFileInfo { get; set; }


        //--------------------------------
        public ServerControl()
        {
            // Every event object is created up front, so a new ServerControl never has a null
            // event property. Each instance gets its own objects; none are shared between servers.
            this.FailPCReset     = new FailureInfo();
            this.FailMDDBCrash   = new FailureInfo();
            this.FailDBCrash     = new FailureInfo();
            this.EvMDDBRepair    = new EventInfo();
            this.EvDBRepair      = new EventInfo();
            this.EvSystemRecover = new EventInfo();
            this.EvSystemExecuted= new EventInfo();
            this.EvMDDBRepairStart = new EventInfo();
            this.EvDBRepairStart = new EventInfo();
            this.EvPageFileInfo = new EventInfo();
        }
    }
}
