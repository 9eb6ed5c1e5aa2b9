/*
 * Loads and edits terminal, I/O unit, I/O action and camera alarm-notification records in the
 * PostgreSQL "BRK" catalog on the server at strBrIpAddress, and fills the page's DataTables and
 * list views from them. Each database method opens its own connection through DbConnect, works
 * through the Db* singletons, and reports failure as false with a message in emsg. The "sub"
 * methods run their database work on a worker thread held in the shared thread field and show a
 * wait display. After waitDispOn returns, they read the shared threadStatus field and an args
 * array, which the worker fills before calling waitDispOffByThread. The mapping methods turn
 * DataTables into item lists that are bound to the broker page's node and camera list views.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Data.SqlClient;
using System.Net.NetworkInformation;

using CydeRio.UserControls;
using CydeRio.Utilities;
using CydeRio.Utilities.DataBaseUnit;
using CydeRio.MapView;
using Npgsql;
using System.Data;
using System.Media;

using System.Windows.Threading;
using System.Data.Common;
using System.Threading;

namespace CydeRio.PageView
{
	public partial class ServerConfigPageView : UserControl
    {
		#region データベース情報の取得・保存

        #region "DB関連"

		#region 端末情報
		/// <summary>
		/// 端末情報をデータベースから取得する
		/// </summary>
		/// <param name="emsg">エラーメッセージ格納文字列</param>
		/// <returns>true 正常終了
		///         false 異常終了
		/// </returns>
		private bool terminalInfoLoadFromDB(ref string emsg)
		{
			// ret stays false unless the reader query succeeds. A connect failure, a query failure
			// or an exception each leave it false, with emsg set by the connect branch, by the Db
			// call or by the catch.
			bool ret = false;
			string strInitialCatalog = "BRK";
			NpgsqlConnection conn = null;
			string server_ip = this.strBrIpAddress;
			// terminalCount restarts at zero, but terminalTable is not cleared here, so new rows
			// are appended to whatever it already holds.
			this.terminalCount = 0;

			try
			{
				// サーバに接続する
				if (DbConnect.Instance.ConnectPostgre(server_ip, strInitialCatalog, ref conn) == true)
				{
					NpgsqlDataReader dataReader = null;
					// terminalInfoGet fills dataReader with the terminal rows. Columns are read by
					// position through DefineDB.TerminalInfoColumns, so that enum's order has to
					// match the query's column order.
					if (DbTerminalInfo.Instance.terminalInfoGet(conn, ref dataReader, ref emsg) == true)
					{
						//DataReaderから値を取り出す
						while (dataReader.Read())
						{
							// TerminalSeq is read without a null check. Each text column below
							// falls back to an empty string when it is NULL.
							int terminalSeq = dataReader.GetInt32((int)DefineDB.TerminalInfoColumns.TerminalSeq);
							string terminalMac = string.Empty;
							if (!dataReader.IsDBNull((int)DefineDB.TerminalInfoColumns.TerminalMac))
							{
								terminalMac = dataReader.GetString((int)DefineDB.TerminalInfoColumns.TerminalMac);
							}
							string terminalComment = string.Empty;
							if (!dataReader.IsDBNull((int)DefineDB.TerminalInfoColumns.TerminalComment))
							{
								terminalComment = dataReader.GetString((int)DefineDB.TerminalInfoColumns.TerminalComment);
							}
							string terminalIpAddr = string.Empty;
							if (!dataReader.IsDBNull((int)DefineDB.TerminalInfoColumns.TerminalIpAddr))
							{
								terminalIpAddr = dataReader.GetString((int)DefineDB.TerminalInfoColumns.TerminalIpAddr);
							}
							string terminalPort = string.Empty;
							if (!dataReader.IsDBNull((int)DefineDB.TerminalInfoColumns.TerminalPort))
							{
								terminalPort = dataReader.GetString((int)DefineDB.TerminalInfoColumns.TerminalPort);
							}
							string terminalDevision = string.Empty;
							if (!dataReader.IsDBNull((int)DefineDB.TerminalInfoColumns.TerminalDevision))
							{
								terminalDevision = dataReader.GetString((int)DefineDB.TerminalInfoColumns.TerminalDevision);
							}

							//Typeを変換する
							string strType = string.Empty;
                            // A NULL type leaves Type as an empty string. Otherwise the value goes
                            // through termTypeAdjust and is zero-padded to nine digits.
                            if (!dataReader.IsDBNull((int)DefineDB.TerminalInfoColumns.TerminalType))
                            {
							    int intType = dataReader.GetInt32((int)DefineDB.TerminalInfoColumns.TerminalType);
                                strType = termTypeAdjust(intType).ToString("D9");
                            }

							string terminalUser = string.Empty;
							string terminalPasswd = string.Empty;
							string KeyNo = "2";
							string terminalUserCrypt = string.Empty;
							string terminalPasswdCrypt = string.Empty;
                            Int16 EnhancementAlerm = 0;
							string AlarmPortNo = string.Empty;
                            Int16 AlarmSslNo = 0;
                            // EnhancementAlerm is read without a null check. A NULL there throws,
                            // which ends the loop and returns false, and the rows already added
                            // stay in terminalTable.
                            EnhancementAlerm = dataReader.GetInt16((int)DefineDB.TerminalInfoColumns.EnhancementAlerm);
                            // The credential and alarm columns are read only when the flag is 1.
                            // For any other value the row keeps the defaults above: empty strings,
                            // KeyNo "2" and AlarmSsl 0.
                            if (EnhancementAlerm == 1)
                            {
								if (!dataReader.IsDBNull((int)DefineDB.TerminalInfoColumns.TerminalUser))
								{
									terminalUser = dataReader.GetString((int)DefineDB.TerminalInfoColumns.TerminalUser);
								}
								if (!dataReader.IsDBNull((int)DefineDB.TerminalInfoColumns.TerminalPasswd))
								{
									terminalPasswd = dataReader.GetString((int)DefineDB.TerminalInfoColumns.TerminalPasswd);
								}
								if (!dataReader.IsDBNull((int)DefineDB.TerminalInfoColumns.KeyNo))
								{
									KeyNo = dataReader.GetString((int)DefineDB.TerminalInfoColumns.KeyNo);
								}
								if (!dataReader.IsDBNull((int)DefineDB.TerminalInfoColumns.TerminalUserCrypt))
								{
									terminalUserCrypt = dataReader.GetString((int)DefineDB.TerminalInfoColumns.TerminalUserCrypt);
								}
								if (!dataReader.IsDBNull((int)DefineDB.TerminalInfoColumns.TerminalPasswdCrypt))
								{
									terminalPasswdCrypt = dataReader.GetString((int)DefineDB.TerminalInfoColumns.TerminalPasswdCrypt);
								}
								if (!dataReader.IsDBNull((int)DefineDB.TerminalInfoColumns.AlarmPortNo))
								{
									AlarmPortNo = dataReader.GetString((int)DefineDB.TerminalInfoColumns.AlarmPortNo);
								}
								if (!dataReader.IsDBNull((int)DefineDB.TerminalInfoColumns.AlarmSslNo))
								{
									AlarmSslNo = dataReader.GetInt16((int)DefineDB.TerminalInfoColumns.AlarmSslNo);
								}
                            }

							//PCServerに端末情報を登録する
							DataRow dr = terminalTable.NewRow();
                            dr["Seq"] = terminalSeq;
                            dr["Mac"] = terminalMac;
                            dr["Remarks"] = terminalComment;
                            dr["Host"] = terminalIpAddr;
                            dr["Port"] = terminalPort;
                            dr["Division"] = terminalDevision;
                            dr["Type"] = strType;
                            dr["User"] = terminalUser;
                            dr["Password"] = terminalPasswd;
                            dr["KeyNo"] = KeyNo;
                            dr["UserCrypt"] = terminalUserCrypt;
                            dr["PasswordCrypt"] = terminalPasswdCrypt;
                            dr["EnhancedAlarm"] = EnhancementAlerm;
                            dr["AlarmPort"] = AlarmPortNo;
                            dr["AlarmSsl"] = AlarmSslNo;

							this.terminalTable.Rows.Add(dr);
							this.terminalCount++;
						}

						// Success means the query ran. An empty result still returns true, with
						// terminalCount left at 0.
						ret = true;
					}
				}
				else
				{
					// Only a failed connection gets this fixed text. A failed query keeps whatever
					// message terminalInfoGet placed in emsg.
					emsg = "Database Connect Error!";
				}
			}
			catch (Exception exp)
			{
				emsg = exp.Message;
			}
			// The connection is closed on both the success path and the exception path, because
			// this runs after the try/catch.
			if (conn != null)
			{
				DbConnect.Instance.ClosePostgre(conn);
			}

			return ret;
		}

		/// <summary>
		/// 端末の種別を2.1.0相当へ変更する
		/// </summary>
		/// <param name="data">変更対象の数値</param>
		/// <returns>変換後の値</returns>
		private int termTypeAdjust(int data)
		{
			// Codes 0, 1, 2, 4, 5 and 6 are replaced by fixed nine-digit values, and the case 2
			// value comes from a class constant. Any other code is returned unchanged. For
			// example, 3 stays 3, and the caller's "D9" format then turns it into "000000003".
			int ret = data;

			switch (data)
			{
				case 0:
					{
						ret = Convert.ToInt32("970110000");
						break;
					}
				case 1:
					{
						ret = Convert.ToInt32("970110001");
						break;
					}
				case 2:
					{
						ret = Convert.ToInt32(TERM_DEFAULT_TYPE_MELBETEC);
						break;
					}
				case 4:
					{
						ret = Convert.ToInt32("970100000");
						break;
					}
				case 5:
					{
						ret = Convert.ToInt32("970100001");
						break;
					}
				case 6:
					{
						ret = Convert.ToInt32("200220002");
						break;
					}
			}
			return ret;
		}
		#endregion

		#region ioUnit端末情報
		/// <summary>
		/// ioUnit端末情報をデータベースから削除する(サブ）
		/// </summary>
		/// <param name="emsg">エラーメッセージ格納文字列</param>
		/// <returns>True 正常終了
		///          False 異常終了
		/// </returns>
		private bool terminalInfoDeleteFromDB(string mac, ref string emsg)
		{
			bool ret = false;

			string strInitialCatalog = "BRK";
			NpgsqlConnection conn = null;
			string server_ip = this.strBrIpAddress;
			// The terminal type for the delete is looked up from intClientType and the MAC before
			// connecting. It is passed, together with the MAC, to terminalInfoDelete.
			string type = terminalTypeSearch(this.intClientType, mac);

			try
			{
				// サーバに接続する
				if (DbConnect.Instance.ConnectPostgre(server_ip, strInitialCatalog, ref conn) == true)
				{
					// ret becomes true only when both the connection and the delete succeed. A
					// failed connection leaves emsg unchanged.
					if (DbTerminalInfo.Instance.terminalInfoDelete(conn, type, mac, ref emsg) == true)
					{
						ret = true;
					}
				}
			}
			catch (Exception exp)
			{
				emsg = exp.Message;
			}
			finally
			{
				conn.Close();
			}
			return ret;
		}

        /// <summary>
        /// ioUnit端末情報をデータベースから削除する(サブ）
        /// </summary>
        /// <param name="emsg">エラーメッセージ格納文字列</param>
        /// <returns>True 正常終了
        ///          False 異常終了
        /// </returns>
        private bool terminalInfoDeleteFromDbByIP(string ip, ref string emsg)
        {
            bool ret = false;

            string strInitialCatalog = "BRK";
            NpgsqlConnection conn = null;
            string server_ip = this.strBrIpAddress;
            // This follows the same flow as the MAC-based delete, but both the type lookup and the
            // delete key on the IP address.
            string type = terminalTypeSearchByIp(this.intClientType, ip);

            try
            {
                // サーバに接続する
                if (DbConnect.Instance.ConnectPostgre(server_ip, strInitialCatalog, ref conn) == true)
                {
                    if (DbTerminalInfo.Instance.terminalInfoDeleteByIp(conn, type, ip, ref emsg) == true)
                    {
                        ret = true;
                    }
                }
            }
            catch (Exception exp)
            {
                emsg = exp.Message;
            }
            finally
            {
                conn.Close();
            }
            return ret;
        }
		#endregion

		#region ioUnit情報
		/// <summary>
		/// ioUnit情報をデータベースから取得する(サブ）
		/// </summary>
		/// <param name="emsg">エラーメッセージ格納文字列</param>
		/// <returns>True 正常終了
		///          False 異常終了
		/// </returns>
		private bool iounitInfoLoadFromDBsub(ref string emsg)
		{
			// Runs iounitInfoLoadFromDB on a worker thread while the wait display is shown. The
			// outcome comes back through the threadStatus field and args[0].
			bool ret = false;

			// 取得処理をスレッドで行う
			object[] args = new object[1];
			// args[0] carries emsg in and, on failure, carries the worker's error text back out.
			// This is needed because a ref parameter cannot be handed to another thread.
			args[0] = emsg;

			thread = new Thread(new ParameterizedThreadStart(iounitInfoLoadFromDBexecute));
			thread.Start(args);

			// 処理待ち表示ON
			string msg = LangManager.Instance.GetMessage(10020010L);

			waitDispOn(msg, true);

			// 終了
			thread = null;
			// threadStatus and args are read after waitDispOn returns. The worker sets both before
			// it calls waitDispOffByThread.
			if (threadStatus == true)
			{
				ret = true;
			}
			else
			{
				emsg = (string)args[0];
			}

			return ret;
		}

		/// <summary>
		/// ioUnit情報をデータベースから取得する(別スレッド実行）
		/// </summary>
		/// <param name="args">引数</param>
		private void iounitInfoLoadFromDBexecute(object args)
		{
			// The message is copied out of the array and passed by ref. It is written back only on
			// failure, so on success args[0] keeps the caller's original text.
			object[] arrObj = (object[])args;

			string emsg = (string)arrObj[0];

			if (iounitInfoLoadFromDB(ref emsg) == true)
			{
				threadStatus = true;
			}
			else
			{
				threadStatus = false;
				arrObj[0] = emsg;
			}

			// 待ち表示OFF
			waitDispOffByThread();

		}

		/// <summary>
		/// ioUnit情報をデータベースから取得する
		/// </summary>
		/// <param name="emsg">エラーメッセージ格納文字列</param>
		/// <returns>true 正常終了
		///         false 異常終了
		/// </returns>
		private bool iounitInfoLoadFromDB(ref string emsg)
		{
			bool ret = false;
			string strInitialCatalog = "BRK";
			NpgsqlConnection conn = null;
			string server_ip = this.strBrIpAddress;

			// The IOManager address, port and sequence are reset first. If no IOManager row
			// exists, the address and port stay empty and iounitMgrTermSeq stays -1, which is the
			// value the notification update later appends.
			this.iounitMgrIpa = string.Empty;
			this.iounitMgrPort = string.Empty;
			this.iounitMgrTermSeq = -1;									// I/O ManagerのTerminalSeqの初期化
			this.iounitCount = 0;

			try
			{
				// サーバに接続する
				if (DbConnect.Instance.ConnectPostgre(server_ip, strInitialCatalog, ref conn) == true)
				{
					/************************************
					 ** TerminalInfoからIOManager情報を取得
					 ***********************************/
					try
					{
						NpgsqlDataReader dataReader = null;
						// Only rows of type TERM_IOMANAGER are read here. If several exist, the
						// last row read decides the three fields set below.
						if (DbTerminalInfo.Instance.terminalInfoGetByType(conn, TERM_IOMANAGER, ref dataReader, ref emsg) == true)
						{
							//DataReaderから値を取り出す
							while (dataReader.Read())
							{
								int terminalSeq = dataReader.GetInt32((int)DefineDB.TerminalInfoColumns.TerminalSeq);
								string terminalMac = dataReader.IsDBNull((int)DefineDB.TerminalInfoColumns.TerminalMac) ? string.Empty : dataReader.GetString((int)DefineDB.TerminalInfoColumns.TerminalMac);
								string terminalComment = dataReader.IsDBNull((int)DefineDB.TerminalInfoColumns.TerminalComment) ? string.Empty : dataReader.GetString((int)DefineDB.TerminalInfoColumns.TerminalComment);
								string terminalIpAddr = dataReader.IsDBNull((int)DefineDB.TerminalInfoColumns.TerminalIpAddr) ? string.Empty : dataReader.GetString((int)DefineDB.TerminalInfoColumns.TerminalIpAddr);
								string terminalPort = dataReader.IsDBNull((int)DefineDB.TerminalInfoColumns.TerminalPort) ? string.Empty : dataReader.GetString((int)DefineDB.TerminalInfoColumns.TerminalPort);
								string terminalDevision = dataReader.IsDBNull((int)DefineDB.TerminalInfoColumns.TerminalDevision) ? string.Empty : dataReader.GetString((int)DefineDB.TerminalInfoColumns.TerminalDevision);
								// A NULL type counts as 0, which termTypeAdjust maps to its case 0
								// value.
								int intType = dataReader.IsDBNull((int)DefineDB.TerminalInfoColumns.TerminalType) ? 0 : dataReader.GetInt32((int)DefineDB.TerminalInfoColumns.TerminalType);
								string strType = termTypeAdjust(intType).ToString("D9");

								this.iounitMgrIpa = terminalIpAddr;
								this.iounitMgrPort = terminalPort;
								this.iounitMgrTermSeq = terminalSeq;

							}
							dataReader.Close();
							ret = true;
						}
					}
					catch (Exception exp)
					{
						// An exception in this first section returns at once, so the I/O unit and
						// action sections are not run.
						emsg = exp.Message;
						ret = false;
						return ret;
					}

					/************************************
					 ** IOUnitInfoからIOUnit情報を取得
					 ***********************************/
					try
					{
						NpgsqlDataReader iounitDataReader = null;
						// Each I/O unit row becomes an ioUnitTable row with PollTM set to 0.
						// ioUnitTable is appended to, not cleared, while iounitCount restarts from
						// the reset above.
						if (DbIOUnitInfo.Instance.iounitInfoGet(conn, ref iounitDataReader, ref emsg) == true)
						{
							//DataReaderから値を取り出す
							while (iounitDataReader.Read())
							{
								long iounitId = iounitDataReader.GetInt64((int)DefineDB.IOUnitInfoColumns.IoUnitId);
								string iounitComment = iounitDataReader.IsDBNull((int)DefineDB.IOUnitInfoColumns.IoUnitComment) ? string.Empty : iounitDataReader.GetString((int)DefineDB.IOUnitInfoColumns.IoUnitComment);
								string iounitIpAddr = iounitDataReader.IsDBNull((int)DefineDB.IOUnitInfoColumns.IoUnitIpAddr) ? string.Empty : iounitDataReader.GetString((int)DefineDB.IOUnitInfoColumns.IoUnitIpAddr);
								string iounitPort = iounitDataReader.IsDBNull((int)DefineDB.IOUnitInfoColumns.IoUnitPort) ? string.Empty : iounitDataReader.GetString((int)DefineDB.IOUnitInfoColumns.IoUnitPort);
								string ioModel = iounitDataReader.IsDBNull((int)DefineDB.IOUnitInfoColumns.IoModel) ? string.Empty : iounitDataReader.GetString((int)DefineDB.IOUnitInfoColumns.IoModel);

								//ioUnitTableに登録する
								DataRow dr = ioUnitTable.NewRow();
								dr["IoUnitID"] = iounitId;
								dr["Remarks"] = iounitComment;
								dr["Host"] = iounitIpAddr;
								dr["Port"] = iounitPort;
								dr["Model"] = ioModel;
								dr["PollTM"] = 0;
								ioUnitTable.Rows.Add(dr);

								this.iounitCount++;
							}
							iounitDataReader.Close();
							// Each section sets ret in turn: true on success, false on an
							// exception. A section whose Db call returns false leaves ret as the
							// previous section set it. The final value therefore follows the last
							// section that either succeeded or threw.
							ret = true;
						}
					}
					catch (Exception exp)
					{
						emsg = exp.Message;
						ret = false;
					}

					/************************************
					 ** IOUnitActionからアクション情報を取得
					 ***********************************/
					try
					{
						NpgsqlDataReader actionDataReader = null;
						if (DbIOUnitAction.Instance.iounitActionGet(conn, ref actionDataReader, ref emsg) == true)
						{
							//DataReaderから値を取り出す
							while (actionDataReader.Read())
							{
								// The action columns are read without null checks, so a NULL
								// throws into this section's catch. Operation starts at 0 for
								// every row loaded here.
								long actId = actionDataReader.GetInt64((int)DefineDB.IOUnitActionColumns.IoActId);
								long camInfoId = actionDataReader.GetInt64((int)DefineDB.IOUnitActionColumns.CamInfoId);
								long ioUnitId = actionDataReader.GetInt64((int)DefineDB.IOUnitActionColumns.IoUnitId);
								int bitPos = actionDataReader.GetInt16((int)DefineDB.IOUnitActionColumns.BitPos);
								int dwellTM = actionDataReader.GetInt32((int)DefineDB.IOUnitActionColumns.DwellTM);
								string camipa = string.Empty;
								string camguid = string.Empty;
								// The camera address and GUID come from the in-memory
								// cameraInfoTable, not from the database. An ID with no matching
								// camera gives empty strings in the row.
								GetCamIpAndGuid(camInfoId, ref camipa, ref camguid);
								//ioActionTableに登録する
								DataRow dr = ioActionTable.NewRow();
								dr["IoActID"] = actId;
								dr["CamInfoId"] = camInfoId;
								dr["IoUnitID"] = ioUnitId;
								dr["BitPos"] = bitPos;
								dr["DwellTM"] = dwellTM;
								dr["Operation"] = 0;
								dr["CamIpa"] = camipa;
								dr["CamGuid"] = camguid;
								ioActionTable.Rows.Add(dr);
							}
							actionDataReader.Close();
							ret = true;
						}
					}
					catch (Exception exp)
					{
						emsg = exp.Message;
						ret = false;
					}

				}
				else
				{
					emsg = "Database Connect Error!";
				}
			}
			catch (Exception exp)
			{
				emsg = exp.Message;
			}
			if (conn != null)
			{
				DbConnect.Instance.ClosePostgre(conn);
			}

			return ret;
		}

		/// <summary>
		/// Finds the first cameraInfoTable row whose CamInfoId equals camid and copies its CamIpa
		/// and Guid. Both outputs are cleared first, so a miss leaves them empty and returns false.
		/// Any exception is swallowed and also yields false.
		/// </summary>
		private bool GetCamIpAndGuid(long camid, ref string camipa, ref string camguid)
		{
			bool ret = false;
			try
			{
				camipa = string.Empty;
				camguid = string.Empty;

				DataRow camRecord = cameraInfoTable.AsEnumerable().Where(x => x.Field<long>("CamInfoId") == camid).FirstOrDefault();
				if (camRecord != null)
				{
					camipa = camRecord.Field<string>("CamIpa");
					camguid = camRecord.Field<string>("Guid");
					ret = true;
				}
			}
			catch
			{
			}
			return ret;
		}
		#endregion

		#region イベント情報
		/// <summary>
		/// ioUnit端末の通知先情報をデータベースから更新する(サブ)
		/// </summary>
		/// <param name="emsg">エラーメッセージ文字列</param>
		/// <returns>True 正常終了
		///          False 異常終了
		/// </returns>
		private bool iomgrTerminalInfoDeleteFromDBsub(ref string emsg)
		{
			// Uses the same worker-thread pattern as the I/O unit load. Here a failure message is
			// shown in a MessageBox instead of being handed back in emsg.
			bool ret = false;

			// 取得処理をスレッドで行う
			object[] args = new object[1];
			args[0] = emsg;

			thread = new Thread(new ParameterizedThreadStart(iomgrTerminalInfoDeleteFromDBexecute));
			thread.Start(args);

			// 処理待ち表示ON
			string msg = LangManager.Instance.GetMessage(10020010L);

			waitDispOn(msg, true);

			// 終了
			thread = null;
			if (threadStatus == true)
			{
				ret = true;
			}
			else
			{
				MessageBox.Show((string)args[0]);
			}

			return ret;
		}

		/// <summary>
		/// ioUnit端末情報の通知先情報をデータベースから削除する(別スレッド実行）
		/// </summary>
		/// <param name="args">引数</param>
		private void iomgrTerminalInfoDeleteFromDBexecute(object args)
		{
			// Runs on the worker thread. On failure it writes the error text into args[0], which
			// the UI thread then shows.
			object[] arrObj = (object[])args;

			string emsg = (string)arrObj[0];

			if (iomgrTerminalInfoDeleteFromDB(ref emsg) == true)
			{
				threadStatus = true;
			}
			else
			{
				threadStatus = false;
				arrObj[0] = emsg;
			}

			// 待ち表示OFF
			waitDispOffByThread();

		}


		/// <summary>
		/// ioUnitの通知先端末をデータベースから削除する
		/// <para>端末"IOManager"を初期化する.</para>
		/// </summary>
		/// <param name="emsg">引数</param>
		/// <returns>true 正常終了
		///         false 異常終了
		/// </returns>
		private bool iomgrTerminalInfoDeleteFromDB(ref string emsg)
		{
			// Deletes every terminal row of type TERM_IOMANAGER through terminalInfoDeleteByType.
			// ret is true only when both the connection and the delete succeed.
			bool ret = false;

			string strInitialCatalog = "BRK";
			NpgsqlConnection conn = null;

			string server_ip = this.strBrIpAddress;

			string terminalType = TERM_IOMANAGER;

			try
			{
				// サーバに接続する
				if (DbConnect.Instance.ConnectPostgre(server_ip, strInitialCatalog, ref conn) == true)
				{
					if (DbTerminalInfo.Instance.terminalInfoDeleteByType(conn, terminalType, ref emsg) == true)
					{
						ret = true;
					}
				}
			}
			catch (Exception exp)
			{
				emsg = exp.Message;
			}
			finally
			{
				if (conn != null)
				{
					DbConnect.Instance.ClosePostgre(conn);
				}
			}

			return ret;
		}

		/// <summary>
		/// 物理センサアナンシエーター通知先設定情報をデータベースに更新(サブ)
		/// </summary>
		/// <param name="emsg"></param>
		/// <returns>True 正常終了
		///          False 異常終了</returns>
		private bool iomgrUpdateAlarmNotificationToDBsub(ref string emsg)
		{
			// Uses the same worker-thread pattern for adding the IOManager to the camera
			// notification lists. On failure, the text in args[0] is shown in a MessageBox.
			bool ret = false;

			// 取得処理をスレッドで行う
			object[] args = new object[1];
			args[0] = emsg;

			thread = new Thread(new ParameterizedThreadStart(iomgrUpdateAlarmNotificationToDBexecute));
			thread.Start(args);

			// 処理待ち表示ON
			string msg = LangManager.Instance.GetMessage(10020010L);

			waitDispOn(msg, true);

			// 終了
			thread = null;
			if (threadStatus == true)
			{
				ret = true;
			}
			else
			{
				MessageBox.Show((string)args[0]);
			}

			return ret;
		}

		/// <summary>
		/// 物理センサアナンシエーター通知先端末設定情報をデータベースから更新する(別スレッド実行）
		/// </summary>
		/// <param name="args">引数</param>
		private void iomgrUpdateAlarmNotificationToDBexecute(object args)
		{
			object[] arrObj = (object[])args;

			string emsg = (string)arrObj[0];

			if (iomgrUpdateAlarmNotificationToDB(ref emsg) == true)
			{
				threadStatus = true;
			}
			else
			{
				threadStatus = false;
				arrObj[0] = emsg;
			}

			// 待ち表示OFF
			waitDispOffByThread();

		}

		/// <summary>
		/// IOManagerをアラームの通知先に登録する
		/// </summary>
		/// <param name="emsg">エラーメッセージ格納文字列</param>
		/// <returns>True 正常終了
		///          False 異常終了
		/// </returns>
		private bool iomgrUpdateAlarmNotificationToDB(ref string emsg)
		{
			// ret starts false and turns true once any camera row has both its notification list
			// and its relay link updated. One success among several rows is enough for true. A run
			// where every row already lists the IOManager returns false.
			bool ret = false;
			string strInitialCatalog = "BRK";
			NpgsqlConnection conn = null;

			string server_ip = this.strBrIpAddress;

			try
			{
				// サーバに接続する
				if (DbConnect.Instance.ConnectPostgre(server_ip, strInitialCatalog, ref conn) == true)
				{
					// 画面に表示されたasf350_cameraInfoの情報から更新
					var rows = cameraInfoTable.AsEnumerable().Where(x => x.Field<string>("AlarmTerms") != "0");
					foreach (DataRow dr in rows)
					{
						string buf = dr.Field<string>("AlarmTerms") ?? "";
						long caminfoid = dr.Field<long?>("CamInfoId") ?? 0;
						long serverlinkid = dr.Field<long?>("ServerLinkId") ?? 0;
						long aliveid = dr.Field<long?>("AliveId") ?? 0;
						
						// AlarmTerms is a comma-separated list of terminal sequence numbers. The
						// split drops empty entries, so "3,,7" yields two items.
						string[] team = buf.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
						bool exist = false;
						foreach (string term in team)
						{
							int nterm = 0;

							if (int.TryParse(term, out nterm) == true)
							{
								// Non-numeric entries are ignored during the search but kept in
								// the list when it is rewritten.
								if (this.iounitMgrTermSeq == nterm)
								{
									exist = true;
									break;
								}
							}
						}

						// 登録済みであれば抜ける
						if (exist == true)
                        {
							continue;
						}

						// Appends the IOManager sequence and rejoins the list. For example, "3,7"
						// with sequence 12 becomes "3,7,12", and an empty list becomes "12".
						Array.Resize<string>(ref team, team.Length + 1);
						team[team.Length - 1] = this.iounitMgrTermSeq.ToString();
						buf = string.Join(",", team);

						// The relay link is checked or inserted only after this camera's
						// notification list has been saved. A failed save skips the link step for
						// that row, and the loop moves on.
						if (DbCameraInfo.Instance.cameraInfoUpdateAlarmNotify(conn, caminfoid, buf, ref emsg) == true)
						{
							if (iomgrUpdateCamLinkFromDB(conn, caminfoid, serverlinkid, aliveid, ref emsg) == true)
                            {
								ret = true;
							}
						}
					}
				}
			}
			catch (Exception exp)
			{
				emsg = exp.Message;
			}
			finally
            {
				if (conn != null)
				{
					DbConnect.Instance.ClosePostgre(conn);
				}
			}
			return ret;
		}

		/// <summary>
		/// IOManagerモードに応じて中継先情報を更新する
		/// </summary>
		/// <param name="conn">DBコネクション</param>
		/// <param name="caminfoId">カメラID</param>
		/// <param name="svrLinkedId">該当カメラに紐づくサーバ間連携ID</param>
		/// <param name="aliveId">該当カメラに紐づくManagerのID</param>
		/// <param name="emsg">エラー時のエラーメッセージ</param>
		/// <returns>
		///		true 成功
		///		false 失敗</returns>
		private bool iomgrUpdateCamLinkFromDB(NpgsqlConnection conn
											, long caminfoId
											, long svrLinkedId
											, long aliveId
											, ref string emsg)
		{
			// ret starts true and turns false if either the existence check or the insert fails.
			// emsg holds the text from whichever of these calls wrote it last.
			bool ret = true;

			bool exist = false;
			if (DbCameraInfoLink.Instance.cameraInfoLinkIsExist(conn, aliveId, caminfoId, ref exist
														, ref emsg) == false)
            {
				ret = false;
            }

			// 中継先が登録済みでない場合のみ、登録する
			if (exist == false)
            {
				if (DbCameraInfoLink.Instance.cameraInfoLinkInsert(conn, aliveId, caminfoId
														, ref emsg) == false)
				{
					ret = false;
				}
			}

			return ret;
		}

		/// <summary>
		/// IOManagerをアラームの通知先から削除する
		/// </summary>
		/// <param name="iomgrTSeq">IOManagerのターミナルSeq番号</param>
		/// <param name="emsg">エラーメッセージ格納文字列</param>
		/// <returns>True 正常終了
		///          False 異常終了
		/// </returns>
		private bool iomgrDeleteAlarmNotificationFromDBsub(int iomgrTSeq, ref string emsg)
		{
			// The sequence goes in args[0] and the message in args[1]. The worker writes failure
			// text back to args[1], and that text is shown in a MessageBox.
			bool ret = false;

			// 取得処理をスレッドで行う
			object[] args = new object[2];
			args[0] = iomgrTSeq;
			args[1] = emsg;

			thread = new Thread(new ParameterizedThreadStart(iomgrDeleteAlarmNotificationFromDBexecute));
			thread.Start(args);

			// 処理待ち表示ON
			string msg = LangManager.Instance.GetMessage(10020010L);

			waitDispOn(msg, true);

			// 終了
			thread = null;
			if (threadStatus == true)
			{
				ret = true;
			}
			else
			{
				MessageBox.Show((string)args[1]);
			}

			return ret;
		}


		/// <summary>
		/// 物理センサアナンシエーター通知先端末設定情報をデータベースから削除する(別スレッド実行）
		/// </summary>
		/// <param name="args">引数</param>
		private void iomgrDeleteAlarmNotificationFromDBexecute(object args)
		{
			object[] arrObj = (object[])args;

			int iomgrTSeq = (int)arrObj[0];
			string emsg = (string)arrObj[1];

			if (iomgrDeleteAlarmNotificationFromDB(iomgrTSeq, ref emsg) == true)
			{
				threadStatus = true;
			}
			else
			{
				threadStatus = false;
				arrObj[1] = emsg;
			}

			// 待ち表示OFF
			waitDispOffByThread();

		}

		/// <summary>
		/// IOManagerをアラームの通知先から削除する
		/// </summary>
		/// <param name="iomgrTSeq">イベント送信対象ｔｅｒｍｉｎａｌｉｄ</param>
		/// <param name="emsg">エラーメッセージ格納文字列</param>
		/// <returns>True 正常終了
		///          False 異常終了
		/// </returns>
		private bool iomgrDeleteAlarmNotificationFromDB(int iomgrTSeq, ref string emsg)
		{
			// Mirrors iomgrUpdateAlarmNotificationToDB. For each camera row whose list contains
			// iomgrTSeq, the list is rewritten without it and the relay link is refreshed. Rows
			// that do not list it are skipped, and ret is true if any row fully succeeds.
			bool ret = false;
			string strInitialCatalog = "BRK";
			NpgsqlConnection conn = null;

			string server_ip = this.strBrIpAddress;

			try
			{
				// サーバに接続する
				if (DbConnect.Instance.ConnectPostgre(server_ip, strInitialCatalog, ref conn) == true)
				{
					// 画面に表示されたasf350_cameraInfoの情報から更新
					var rows = cameraInfoTable.AsEnumerable().Where(x => x.Field<string>("AlarmTerms") != "0");
					foreach (DataRow dr in rows)
					{
						string buf = dr.Field<string>("AlarmTerms") ?? "";
						long caminfoid = dr.Field<long?>("CamInfoId") ?? 0;
						long serverlinkid = dr.Field<long?>("ServerLinkId") ?? 0;
						long aliveid = dr.Field<long?>("AliveId") ?? 0;

                        string[] team = buf.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

						bool exist = false;
						foreach (string term in team)
						{
							int nterm = 0;

							if (int.TryParse(term, out nterm) == true)
							{
								if (nterm == iomgrTSeq)
                                {
									exist = true;
									break;
                                }
							}
						}

						// 登録されていなければ抜ける
						if (exist == false)
						{
							continue;
						}

						// The new array has one slot fewer than the old list. For example,
						// removing 12 from "3,12,7" gives "3,7". Non-numeric entries are dropped.
						// Slots left unfilled, as when the sequence appears twice, join as empty
						// entries, so "3,12,12" becomes "3,".
						string[] strBuf = new string[team.Length - 1];
						int ibuf = 0;
						foreach (string term in team)
						{
							int nterm = 0;

							if (int.TryParse(term, out nterm) == true)
							{
								if (nterm != iomgrTSeq)
								{
									try
									{
										strBuf[ibuf++] = nterm.ToString();
									}
									catch
									{ }
								}
							}
						}

						buf = string.Join(",", strBuf);

						if (DbCameraInfo.Instance.cameraInfoUpdateAlarmNotify(conn, caminfoid, buf, ref emsg) == true)
						{
							if (iomgrUpdateCamLinkFromDB(conn, caminfoid, serverlinkid, aliveid, ref emsg) == true)
                            {
								ret = true;
							}
						}
					}
				}
			}
			catch (Exception exp)
			{
				emsg = exp.Message;
			}
			finally
            {
				if (conn != null)
				{
					DbConnect.Instance.ClosePostgre(conn);
				}
			}
			return ret;
		}
		#endregion

		#region アクション情報
		/// <summary>
		/// ioUnit情報をデータベースから削除する(サブ）
		/// </summary>
		/// <param name="emsg">エラーメッセージ文字列</param>
		/// <returns>True 正常終了
		///          False 異常終了
		/// </returns>
		private bool iounitInfoDeleteFromDbsub(ref string emsg)
		{
			// Runs iounitInfoDeleteFromDB for the selected unit, selIoUnitId, on a worker thread.
			// Any failure text returned in args[1] is shown in a MessageBox.
			bool ret = false;

			// 削除処理をスレッドで行う
			object[] args = new object[2];
			args[0] = this.selIoUnitId.ToString();  // NULLが挿入できないのでString型に変換
			args[1] = emsg;

			thread = new Thread(new ParameterizedThreadStart(iounitInfoDeleteFromDBexecute));
			thread.Start(args);

			// 処理待ち表示ON
			string msg = LangManager.Instance.GetMessage(10020010L);

			waitDispOn(msg, true);

			// 終了
			thread = null;
			if (threadStatus == true)
			{
				ret = true;
			}
			else
			{
				MessageBox.Show((string)args[1]);
			}

			return ret;
		}

		/// <summary>
		/// ioUnit情報をデータベースから削除する(別スレッド実行）
		/// </summary>
		/// <param name="args">引数</param>
		private void iounitInfoDeleteFromDBexecute(object args)
		{
			object[] arrObj = (object[])args;

			string iounitId = (string)arrObj[0];
			string emsg = (string)arrObj[1];

			if (iounitInfoDeleteFromDB(iounitId, ref emsg) == true)
			{
				threadStatus = true;
			}
			else
			{
				threadStatus = false;
				arrObj[1] = emsg;
			}

			// 待ち表示OFF
			waitDispOffByThread();

		}


		/// <summary>
		/// ioUnit情報をデータベースから削除する
		/// <para>ポーリング情報とアクション情報も削除する</para>
		/// </summary>
		/// <param name="iounitId">削除対象のItUnitId</param>
		/// <param name="emsg">引数</param>
		/// <returns>true 正常終了
		///         false 異常終了
		/// </returns>
		private bool iounitInfoDeleteFromDB(string iounitId, ref string emsg)
		{
			// ret is true only when both deletes report success. The action delete is attempted
			// only after the unit delete returns true, and it uses the same string ID.
			bool ret = false;

			string strInitialCatalog = "BRK";
			NpgsqlConnection conn = null;

			string server_ip = this.strBrIpAddress;

			try
			{
				// サーバに接続する
				if (DbConnect.Instance.ConnectPostgre(server_ip, strInitialCatalog, ref conn) == true)
				{
					// IOUnit情報削除
					if (DbIOUnitInfo.Instance.iounitInfoDeleteByIoUnitId(conn, iounitId, ref emsg) == true)
					{
						// IOUnitAction情報削除
						if (DbIOUnitAction.Instance.iounitActionDeleteByIoUnitId(conn, iounitId, ref emsg) == true)
						{
							ret = true;
						}
					}
				}
			}
			catch (Exception exp)
			{
				emsg = exp.Message;
			}
			finally
			{
				conn.Close();
			}

			return ret;
		}

		/// <summary>
		/// カメラ情報削除に伴うI/O連動設定情報をデータベースから削除する(サブ)
		/// </summary>
		/// <param name="camInfoId">カメラID</param>
		/// <returns>True 正常終了
		///          False 異常終了
		/// </returns>
		private bool ioactionDeleteByCamFromDBsub(long camInfoId)
		{
			// Unlike the other wrappers, this one takes no emsg. A fresh empty string is sent, and
			// any failure text comes back in args[1] for the MessageBox.
			bool ret = false;

			// 取得処理をスレッドで行う
			object[] args = new object[2];
			string emsg = string.Empty;
			// The ID travels as a string because ioactionDeleteByCamFromDB and
			// iounitActionDeleteByCamId take it in that form.
			args[0] = camInfoId.ToString();
			args[1] = emsg;

			thread = new Thread(new ParameterizedThreadStart(ioactionDeleteByCamFromDBexecute));
			thread.Start(args);

			// 処理待ち表示ON
			string msg = LangManager.Instance.GetMessage(10020010L);

			waitDispOn(msg, true);

			// 終了
			thread = null;
			if (threadStatus == true)
			{
				ret = true;
			}
			else
			{
				MessageBox.Show((string)args[1]);
			}

			return ret;
		}

		/// <summary>
		/// カメラ情報削除に伴うI/O連動設定情報をデータベースから削除する(別スレッド実行）
		/// </summary>
		/// <param name="args">引数</param>
		private void ioactionDeleteByCamFromDBexecute(object args)
		{
			object[] arrObj = (object[])args;

			string camInfoId = (string)arrObj[0];
			string emsg = (string)arrObj[1];

			if (ioactionDeleteByCamFromDB(camInfoId, ref emsg) == true)
			{
				threadStatus = true;
			}
			else
			{
				threadStatus = false;
				arrObj[1] = emsg;
			}

			// 待ち表示OFF
			waitDispOffByThread();

		}

		/// <summary>
		/// カメラ情報削除に伴うI/O連動設定情報をデータベースから削除する
		/// </summary>
		/// <param name="camInfoId">カメラID</param>
		/// <param name="emsg">エラーメッセージ格納文字列</param>
		/// <returns>True 正常終了
		///          False 異常終了</returns>
		private bool ioactionDeleteByCamFromDB(string camInfoId, ref string emsg)
		{
			// Deletes the I/O actions that refer to the given camera through
			// iounitActionDeleteByCamId. The I/O unit rows themselves are left alone.
			bool ret = false;

			string strInitialCatalog = "BRK";
			NpgsqlConnection conn = null;

			string server_ip = this.strBrIpAddress;

			try
			{
				// サーバに接続する
				if (DbConnect.Instance.ConnectPostgre(server_ip, strInitialCatalog, ref conn) == true)
				{
					// カメラ情報削除
					if (DbIOUnitAction.Instance.iounitActionDeleteByCamId(conn, camInfoId, ref emsg) == true)
					{
						ret = true;
					}
				}
			}
			catch (Exception exp)
			{
				emsg = exp.Message;
			}
			finally
			{
				conn.Close();
			}

			return ret;
		}
		#endregion

		#region マッピング
		/// <summary>
		/// nodeMapping全体
		/// </summary>
		/// <param name="dt"></param>
		private void nodeMappingAll(DataTable dt)
		{
			// nodeCount restarts at zero, but node_mapping is not cleared here. New items are
			// appended to whatever it holds, while the display numbers restart at "01".
			this.nodeCount = 0;
			foreach (DataRow RecordData in dt.Rows)
			{
				// These direct casts require AliveID to be a long, IPA and Port to be strings, and
				// NodeType to be a short. A DBNull or any other type throws InvalidCastException
				// out of this method.
				long intAliveID = (long)RecordData["AliveID"];
				string alive_id = intAliveID.ToString();
				string ipa = (string)RecordData["IPA"];
				string port = (string)RecordData["Port"];
				string cluster = "";
				string nodeNo = "";
				string brno = "";
				string redunNo = "";
				short nodeType = (short)RecordData["NodeType"];
				// Every row is added to the list. A broker row (NodeType 0) shows its type only,
				// with no node number or redundancy.
				if (nodeType == DB_DEF_BROKER_NODE)
				{
					cluster = LangManager.Instance.GetMessage(20011015L);
				}
				else
				{
					cluster = CydeRio.Properties.Resources.msg6022;
					cluster = LangManager.Instance.GetMessage(20011017L);
					// NodeTypeNo and NodeTypeBrno must be shorts for non-broker rows, and only
					// NodeTypeNo reaches the list item.
					nodeNo = ((short)RecordData["NodeTypeNo"]).ToString();
					brno = ((short)RecordData["NodeTypeBrno"]).ToString();

					short redun = (short)RecordData["Redun"];
					// DB_DEF_REDCY_ACT selects the msg6015 label, and any other redundancy value
					// selects msg6016.
					if (redun == DB_DEF_REDCY_ACT)
					{
						redunNo = CydeRio.Properties.Resources.msg6015;
					}
					else
					{
						redunNo = CydeRio.Properties.Resources.msg6016;
					}
				}

				// The display number is two digits and counts the added rows. For example, the
				// third node shows "03".
				string cnt = string.Format("{0:D2}", (nodeCount + 1));
				// Each item gets the display number, alive ID, address, port, type label, node
				// number and redundancy label, in that order.
				MappingItemNode newNodeList = new MappingItemNode(cnt, alive_id, ipa, port, cluster, nodeNo, redunNo);
				node_mapping.Add(newNodeList);
				this.nodeCount++;
			}
		}

		/// <summary>
		/// nodeMappingクリア
		/// </summary>
		private void nodeMappingClear()
		{
			try
			{
				this.nodeCount = 0;
				node_mapping.Clear();
				GC.Collect();
				// Rebinds the list view to NodeMapping after clearing. Any exception is shown as a
				// warning box and is not rethrown.
				ucBrokerPage.LViewNodeList.ItemsSource = NodeMapping;
			}
			catch (Exception e)
			{
				string emsg = LangManager.Instance.GetMessage(10011003L);
				MessageBox.Show(e.Message, emsg, MessageBoxButton.OK, MessageBoxImage.Warning);
			}
		}

		/// <summary>
		/// nodeMappingの表示
		/// </summary>
		private void nodeMappingView()
		{
			ucBrokerPage.LViewNodeList.ItemsSource = NodeMapping;
		}

		/// <summary>
		/// cameraMappingAll
		/// </summary>
		/// <param name="dt"></param>
		private void cameraMappingAll(DataTable dt)
		{
			// Num counts rows as a short, starting at 1 for the first camera. Each call restarts
			// the count because the list is cleared first.
			short Num = 0;
			string camIpa = "";
			string mac = "";
			string guid = "";

			//必ずcameraMappingClearを実施すること
			cameraMappingClear();

			foreach (DataRow RecordData in dt.Rows)
            {
				Num++;
				// CamIpa, Mac and Guid must be non-null strings. A DBNull throws out of this
				// method with the list partly filled.
				camIpa = (string)RecordData["CamIpa"];
				mac = (string)RecordData["Mac"];
				guid = (string)RecordData["Guid"];

				MappingItemCamSetting newCameraList = new MappingItemCamSetting(Num, camIpa, mac, guid);
				camera_mapping.Add(newCameraList);
            }

			// The list view is rebound once, after all the items are added.
			cameraMappingView();
		}

		/// <summary>
		/// cameraMappingクリア
		/// </summary>
		private void cameraMappingClear()
		{
			try
			{
				// Clears the items and then rebinds the view. Any exception is shown as a warning
				// box instead of reaching cameraMappingAll.
				camera_mapping.Clear();
				GC.Collect();
				cameraMappingView();
			}
			catch (Exception e)
			{
				string emsg = LangManager.Instance.GetMessage(10011003L);
				MessageBox.Show(e.Message, emsg, MessageBoxButton.OK, MessageBoxImage.Warning);
			}
		}

		/// <summary>
		/// cameraMappingの表示
		/// </summary>
		private void cameraMappingView()
		{
			// Only assigns ItemsSource. Callers clear or fill camera_mapping before this runs.
			ucBrokerPage.LViewCameraList.ItemsSource = CameraMapping;
		}

		#endregion

		#endregion

		#endregion
	}
}
