/*
 * Provides a WPF panel that backs up and restores two PostgreSQL databases, named by the constants
 * BRK and OMM, each picked by its own checkbox. A click on Save or Load disables the controls and
 * resets the results. It then runs DbManagement.PostgreCheck on a helper thread behind a modal
 * wait window, asks for a folder or files, and starts one BackgroundWorker per checked database.
 * The workers share path, option and result-flag fields with the UI thread. Each completion
 * handler shows OK or NG and calls WorkerEnd, which re-enables the controls only once every
 * checked database has a final result.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ASF900UtilityTool.Utility;
using ASF900UtilityTool.Properties;
using ASF900UtilityTool.SubWindow;
using System.ComponentModel;
using System;
using System.Threading;
using System.IO;
using System.ServiceProcess;
using System.Diagnostics;
using FileAccess = ASF900UtilityTool.Utility.FileAccess;

namespace ASF900UtilityTool.UserControls
{
	/// <summary>
	/// UCSettingData.xaml の相互作用ロジック
	/// </summary>
	public partial class UCSettingData : UserControl
	{
		/// <summary>
		/// Last folder used by a file dialog. saveInitialFolder updates it, and loadFileNameGet
		/// overwrites it from Settings before each file dialog.
		/// </summary>
		private string _iniDirPath = string.Empty;
		
		/// <summary>
		/// Database names passed to DbManagement and compared in every BRK/OMM branch. Any other
		/// name falls into the OMM branch in loadFileNameGet and hits the "No Database!" message in
		/// postgreBackup and postgreRestore.
		/// </summary>
		private const string BRK_DBNAME = "BRK";
		private const string OMM_DBNAME = "OMM";

		/// <summary>
		/// File-name prefixes for backups. The load dialog filters match these prefixes, so
		/// changing them hides existing backups from the Load dialog.
		/// </summary>
		private const string POSTGRE_BRKSAVE_FILE = "Brokerbackup_";
		private const string POSTGRE_OMMSAVE_FILE = "FaceMatchbackup_";
		private const string POSTGRE_SAVE_FILE = "Serverbackup_";
		/// <summary>
		/// Relative paths, so they resolve against the process current directory; the pre-command
		/// SQL files are located through preCmdPathGet.
		/// </summary>
		private const string POSTGRE_OPTION_FILEPATH = "./DbBackUpOption.txt";
		private const string POSTGRE_RESTORE_OPTION_BRKSQL = "DbRestorePreCmdBRK.sql";
		private const string POSTGRE_RESTORE_OPTION_OMMSQL = "DbRestorePreCmdOMM.sql";
		/// <summary>
		/// Working folder for the temporary dump during backup and for the extracted .sql during
		/// restore.
		/// </summary>
		private const string SAVE_DIRPATH = "C:\\ASF900";
		/// <summary>
		/// Holds the backup target (chosen folder plus generated name, without .zip) during Save,
		/// or the selected source file during Load. It is written on the UI thread before the
		/// worker starts and read inside DoWork.
		/// </summary>
		private string _brkFilePath = string.Empty;
		private string _brkOption = string.Empty;
		/// <summary>
		/// Receives error text from the CompressZip and PostgreRestore calls, which take it by ref.
		/// </summary>
		private string _brkErrMessage = string.Empty;
		private string _fmFilePath = string.Empty;
		private string _fmOption = string.Empty;
		private string _fmErrMessage = string.Empty;
		private ProcMessageWindow MessageProc;
		/// <summary>
		/// Progress bars run from 0 to 10000. Workers report 1000 at start, 5000 after the dump or
		/// unzip, and 10000 at the end, so the bar reads 10%, 50% and 100%.
		/// </summary>
		private const int MAX_PROGRESS_BARCNT   = 10000;
		private const int STT_PROGRESS_BARCNT   = 1000;
		/// <summary>
		/// Tri-state result per database. STS_INIT means still running or not started, and
		/// WorkerEnd relies on that to decide whether everything has finished.
		/// </summary>
		private const short	STS_INIT            = -1;
		private const short	STS_OK              = 0;
		private const short	STS_NG              = 1;
		private short   iBrkflag                = STS_INIT;
		private short   iOmmflag                = STS_INIT;

		/// <summary>
		/// A new worker is created for each run. Backup and restore of the same database share the
		/// same progress bar and result flag.
		/// </summary>
		private BackgroundWorker WorkerBrkBackUp = null;
		private BackgroundWorker WorkerOmmBackUp = null;
		private BackgroundWorker WorkerBrkRestore = null;
		private BackgroundWorker WorkerOmmRestore = null;

		/// <summary>
		/// Helper thread for postgreCheck; cleared once its result has been read.
		/// </summary>
		private Thread thread = null;

		/// <summary>
		/// Delegate - メッセージWindowクローズ
		/// </summary>
		private delegate void messageDelegate();

		/// <summary>
		/// Constructor - Main Window
		/// </summary>
		public UCSettingData()
		{
			// Hides the log area and checks both boxes. OnLoad may later uncheck BRK when the
			// server settings do not match.
			InitializeComponent();
			
			// ログエリアを表示しない
			lblLog.     Visibility = System.Windows.Visibility.Hidden;
			TxtLogData. Visibility = System.Windows.Visibility.Hidden;
			
			cbxCheckedInitialize();
			_iniDirPath = string.Empty;
		}

		/// <summary>
		/// INITIALIZE - Control Disable Initialize
		/// </summary>
		private void controlDisable()
		{
			// Called before any long operation. Locking the checkboxes also keeps IsChecked fixed
			// for WorkerEnd while the workers run.
			btnDisable();
			cbxDisable();
		}

		/// <summary>
		/// INITIALIZE - Control Enable Initialize
		/// </summary>
		private void controlEnable()
		{
			// Re-enables Save and Load but leaves the BRK checkbox disabled unless
			// masterServerCheck passes.
			btnEnable();
			cbxEnable();
		}

		/// <summary>
		/// SET - Button Disable
		/// </summary>
		private void btnDisable()
		{
			BtnSave.IsEnabled = false;
			BtnLoad.IsEnabled = false;
		}

		/// <summary>
		/// SET - Button Enable
		/// </summary>
		private void btnEnable()
		{
			BtnSave.IsEnabled = true;
			BtnLoad.IsEnabled = true;
		}

		/// <summary>
		/// SET - CheckBox Disable
		/// </summary>
		private void cbxDisable()
		{
			CbOmmDb.IsEnabled     = false;
			CbBrkDb.IsEnabled  = false;
		}

		/// <summary>
		/// SET - CheckBox Enable
		/// </summary>
		private void cbxEnable()
		{
			CbOmmDb.IsEnabled     = true;
			CbBrkDb.IsEnabled  = masterServerCheck();
		}

		/// <summary>
		/// INITIALIZE -  Constractor - CheckBox Data
		/// </summary>
		private void cbxCheckedInitialize()
		{
			CbOmmDb.IsChecked     = true;
			CbBrkDb.IsChecked  = true;
		}

		/// <summary>
		/// INITIALIZE - Result
		/// </summary>
		private void resultInitialize()
		{
			// Must run before any worker starts, because WorkerEnd treats STS_INIT as "not
			// finished". Stale OK/NG flags from a previous run would end the run early.
			resultFlagInitialize();
			progressBarInitialize();
			LblBrkDbOK.Content     = string.Empty;
			LblOmmDbOK.Content     = string.Empty;
		}

		/// <summary>
		/// INITIALIZE - Result Flag
		/// </summary>
		private void resultFlagInitialize()
		{
			iBrkflag        = STS_INIT;
			iOmmflag        = STS_INIT;
		}

		/// <summary>
		/// INITIALIZE - Progress Bar
		/// </summary>
		private void progressBarInitialize()
		{
			progressBarBrkDb.Value     = 0;
			progressBarOmmDb.Value     = 0;
		}

		/// <summary>
		/// SET - Result Flag
		/// </summary>
		/// <param name="dbName"></param>
		/// <param name="sts"></param>
		private void resultFlagSet(string dbName,bool sts)
		{
			// Called from worker threads. The flags are read only in RunWorkerCompleted handlers,
			// after DoWork has returned.
			if(dbName == BRK_DBNAME)
			{
				if (sts == true)
				{
					iBrkflag = STS_OK;
				}
				else
				{
					iBrkflag = STS_NG;
				}
			}
			else if(dbName == OMM_DBNAME)
			{
				if (sts == true)
				{
					iOmmflag = STS_OK;
				}
				else
				{
					iOmmflag = STS_NG;
				}

			}
		}

		/// <summary>
		/// Select - Save Select Button
		/// </summary>
		private void BtnSaveSelected()
		{
			// Marks the active button in opaque white and dims the other to half-transparent green
			// (alpha 128).
			BtnSave.Foreground = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
			BtnLoad.Foreground = new SolidColorBrush(Color.FromArgb(128, 0, 255, 0));
		}

		/// <summary>
		/// Select - Save Select Load
		/// </summary>
		private void BtnLoadSelected()
		{
			BtnLoad.Foreground = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
			BtnSave.Foreground = new SolidColorBrush(Color.FromArgb(128, 0, 255, 0));
		}

		/// <summary>
		/// Event - onLoad
		/// facility標準ﾓｼﾞｭｰﾙをﾛｰﾄﾞしたときに実施される
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnLoad(object sender, RoutedEventArgs e)
		{
			//	フェイスマッチングとブローカーが同じサーバだったら「全て操作可能」とする
			if (true == masterServerCheck())
			{
				// When the server settings differ, BRK is both unchecked and disabled, so Save and
				// Load process only OMM.
				CbBrkDb.IsEnabled = true;
			}
			else
			{
				CbBrkDb.IsChecked = false;
				CbBrkDb.IsEnabled = false;
			}
		}

		/// <summary>
		/// マスタサーバチェック
		/// </summary>
		/// <returns></returns>
		private bool masterServerCheck()
		{
			// True only when BROKER_IP is non-empty and equal to FACE_IP. Two empty values give
			// false because of the first test.
			bool sts = false;

			//	マスタサーバチェック
			if ((Settings.Default.BROKER_IP != string.Empty) && (Settings.Default.BROKER_IP == Settings.Default.FACE_IP ))
			{
				//	ブローカーサーバアドレスが見つかった時
				sts = true;
			}

			return sts;
		}

		/// <summary>
		/// 保存処理
		/// </summary>
		///<param name="sender"></param> <param name="e"></param>
		private void BtnSave_Click(object sender, RoutedEventArgs e)
		{
			//btn色変更
			BtnSaveSelected();

			// Disabling first stops a second click from starting overlapping workers while dialogs
			// are open.
			controlDisable();
			resultInitialize();

			//	Postgreチェック
			if (postgreCheck() == false)
			{
				controlEnable();
				MessageBox.Show("Don't care!");
				return;
			}

			// Folder selection happens before the checkbox tests, so the dialog appears even when
			// neither box is checked.
			string dirPath = string.Empty;
			//	保存ディレクトリ名の取得
			if (saveDirectoryNameGet(ref dirPath) == false)
			{
				controlEnable();
				MessageBox.Show("Cancelled !");
				return;
			}
			string brkOption = string.Empty;
			string fmOption = string.Empty;
			// Options are copied into fields because the workers read them from DoWork.
			SaveOptionGet(ref brkOption, ref fmOption);
			_brkOption = brkOption;
			_fmOption = fmOption;

			if (CbOmmDb.IsChecked == true)
			{
				// Both workers can run at once, each on its own progress bar. Whichever completes
				// last re-enables the controls through WorkerEnd.
				postgreBackup(ASF900UtilityTool.UserControls.UCSettingData.OMM_DBNAME, dirPath);
			}

			if (CbBrkDb.IsChecked == true)
			{
				postgreBackup(ASF900UtilityTool.UserControls.UCSettingData.BRK_DBNAME, dirPath);
			}

			// With nothing checked no worker starts, so no completion handler would ever re-enable
			// the controls; this does it directly.
			if ((CbOmmDb.IsChecked != true) && (CbBrkDb.IsChecked != true))
			{
				controlEnable();
			}
		}

		/// <summary>
		/// 保存ディレクトリ名の取得
		/// </summary>
		/// <param name="filePath"></param>
		/// <returns></returns>
		private bool saveDirectoryNameGet(ref string filePath)
		{
			bool sts = false;
			string selectedFile = string.Empty;
			// Starts the folder dialog at the folder persisted in Settings by the last successful
			// selection.
			string strInitDir = Settings.Default.SAVE_DIALOG_PATH;

			selectedFile = FileAccess.Instance.openDirectoryNameGet(strInitDir);
			// An empty result is treated as cancel. A chosen folder is persisted both to the field
			// and to user settings.
			if (selectedFile != string.Empty)
			{
				//保存先フォルダ名の保存
				saveInitialFolder(selectedFile);
				//保存先フォルダ名の取得
				filePath = selectedFile;
				sts = true;
			}

			return sts;
		}


		/// <summary>
		/// 保存時のファイル名生成
		/// </summary>
		/// <param name="dbName"></param>
		/// <returns></returns>
		private string makeFileName(string dbName)
		{
			string strFile = string.Empty;

			//getTime
			DateTime dt = DateTime.Now;
			// The name ends with the 14-digit local time and .sql. The worker later appends .zip,
			// giving "Brokerbackup_" plus 14 digits plus ".sql.zip", which the Load filter
			// "Brokerbackup*.zip" matches.
			String strTime = dt.ToString("yyyyMMddHHmmss") + ".sql";
			if (dbName == BRK_DBNAME) 
			{ 
			    strFile=POSTGRE_BRKSAVE_FILE + strTime; 
			} 
			else if (dbName == OMM_DBNAME) 
			{
			    strFile=POSTGRE_OMMSAVE_FILE + strTime;
			} 
			else 
			{
				// Unknown names use the name itself as the prefix.
				strFile=dbName + strTime;
			}

			return strFile;
		}

		/// <summary>
		/// 復元処理
		/// </summary>
		/// <param name="sender"></param> <param name="e"></param>
		private void BtnLoad_Click(object sender, RoutedEventArgs e)
		{
			BtnLoadSelected();

			controlDisable();
			resultInitialize();
			
			string brkFilePath = string.Empty;
			string ommFilePath = string.Empty;

			//	Postgreチェック
			if (postgreCheck() == false)
			{
				controlEnable();
				MessageBox.Show("Don't care!");
				return;
			}

			// Both file dialogs finish before any worker starts, so cancelling the second one
			// aborts the whole restore with nothing changed.
			if ((CbOmmDb.IsChecked == true) && (loadFileNameGet(ASF900UtilityTool.UserControls.UCSettingData.OMM_DBNAME, ref ommFilePath) == false))
			{
				controlEnable();
				//ユーザへのメッセージ出力
				MessageBox.Show("File name Illeagal(Face Match) !");
				return;
			}

			if ((CbBrkDb.IsChecked == true) && (loadFileNameGet(ASF900UtilityTool.UserControls.UCSettingData.BRK_DBNAME, ref brkFilePath) == false))
			{
				controlEnable();
				//ユーザへのメッセージ出力
				MessageBox.Show("File name Illeagal(Broker) !");
				return;
			}

			//復元方法は同じ
			if (CbOmmDb.IsChecked == true)
			{
				postgreRestore(ASF900UtilityTool.UserControls.UCSettingData.OMM_DBNAME, ommFilePath);
			}

			if (CbBrkDb.IsChecked == true)
			{
				postgreRestore(ASF900UtilityTool.UserControls.UCSettingData.BRK_DBNAME, brkFilePath);
			}

			// Same reason as in Save: with no box checked, no worker would re-enable the controls.
			if ((CbOmmDb.IsChecked != true) && (CbBrkDb.IsChecked != true))
			{
				controlEnable();
			}
		}

		private bool loadFileNameGet(string dbName, ref string filePath)
		{
			bool sts = false;
			string selectedFile     = string.Empty;
			string strInitFile      = string.Empty;
			string filter           = string.Empty;
			// Filter index 1 selects the .zip entry of each filter by default.
			short iIndexPage        = 1;
			string titleName        = string.Empty;
			// Any name other than BRK is handled as OMM here.
			if (dbName == ASF900UtilityTool.UserControls.UCSettingData.BRK_DBNAME)
			{
				titleName = "Broker Parameter File Select";
				strInitFile = "Broker.sql";
				filter = "Data File(*.zip)|Brokerbackup*.zip|Data File(*.sql)|Brokerbackup*.sql";
			}
			else
			{//OMM
				titleName = "FaceMatching Parameter File Select";
				strInitFile = "FaceMatch.sql";
				filter = "Data File(*.zip)|FaceMatchbackup*.zip|Data Files(*.sql)|FaceMatchbackup*.sql";
			}
			_iniDirPath = Settings.Default.SAVE_DIALOG_PATH;

			selectedFile = FileAccess.Instance.openFileNameGet(_iniDirPath, strInitFile, filter, iIndexPage, titleName);
			// filePath is set even on cancel, in which case it becomes empty and the method
			// returns false.
			filePath = selectedFile;
			if (selectedFile != string.Empty)
			{
				// Only the folder of the chosen file is persisted, so the next dialog opens there.
				string folder = FileAccess.Instance.dirNameGet(selectedFile);
				//初期保存先フォルダ名の保存
				saveInitialFolder(folder);
				sts = true;
			}
			return sts;
		}

		/// <summary>
		/// iniフォルダ名の保存
		/// </summary>
		/// <param name="folderName"></param>
		private void saveInitialFolder(string folderName)
		{
			//「設定」ボタンークリック時の初期表示場所
			_iniDirPath = folderName;

			//「参照」ボタンークリック時の初期表示場所
			Settings.Default.SAVE_DIALOG_PATH = folderName;
			// Settings.Save writes the user settings, so the folder is remembered across sessions.
			Settings.Default.Save();
		}

		/// <summary>
		/// Process - postgre Check
		/// </summary>
		private bool postgreCheck()
		{
			// The boxed bool is wrapped in a shared array so the helper thread can write the
			// result back into param[0].
			bool isSuccess = false;
			object[] param = new object[1];
			param[0] = isSuccess;
			thread = new Thread(new ParameterizedThreadStart(postgreCheckExe));
			thread.Start(param);
			// ShowDialog blocks here but keeps pumping messages until the helper thread closes the
			// window. Only then is param[0] read.
			waitDispOn("Please wait...");
			isSuccess = (bool)param[0];
			thread = null;
			return isSuccess;
		}

		/// <summary>
		/// Process - postgre Check - Execute
		/// </summary>
		/// <param name="args"></param>
		private void postgreCheckExe(Object args)
		{
			object[] param = (object[])args;
			bool isSuccess = (bool)param[0];
			// Runs off the UI thread, so the modal window stays responsive while the check runs.
			isSuccess = DbManagement.Instance.PostgreCheck();
			param[0] = isSuccess;
			// Must be called last, after param[0] is written; closing the window is what lets
			// postgreCheck continue and read the result.
			waitDispOffByThread();
		}



		/// <summary>
		/// 保存処理
		/// </summary>
		/// <param name="dbName"></param>
		/// <returns></returns>
		private bool postgreBackup(string dbName,string filePath)
		{
			// Example: folder D plus BRK gives D\Brokerbackup_<time>.sql. The zip is later written
			// beside it as the same path plus .zip.
			string saveFile = filePath + "\\" + makeFileName(dbName);
			if (dbName == BRK_DBNAME)
			{
				return postgreBackupBrk(saveFile);
			}
			else if (dbName == OMM_DBNAME)
			{
				return postgreBackupOmm(saveFile);
			}
			else
			{
				MessageBox.Show("No Database! ");
				return false;
			}
		}
		
		private bool postgreBackupBrk(string filePath)
		{
			bool sts = false;
			// Stored in a field so the DoWork handler, which takes no arguments here, can read the
			// target.
			_brkFilePath               = filePath;

			progressBarBrkDb.Minimum = 0; 
			progressBarBrkDb.Maximum = MAX_PROGRESS_BARCNT;
			progressBarBrkDb.Value   = 0;

			WorkerBrkBackUp                    = new BackgroundWorker();
			WorkerBrkBackUp.DoWork            += new DoWorkEventHandler(WorkerBrkBackUp_doing);
			WorkerBrkBackUp.ProgressChanged   += new ProgressChangedEventHandler(WorkerBrkBackUp_changed);
			WorkerBrkBackUp.RunWorkerCompleted+= new RunWorkerCompletedEventHandler(WorkerBrkBackUp_end);
			WorkerBrkBackUp.WorkerReportsProgress = true;
			WorkerBrkBackUp.RunWorkerAsync();
			// Returns before the worker finishes, always with false; the outcome arrives later
			// through iBrkflag and WorkerBrkBackUp_end.
			return sts;
		}

		private void WorkerBrkBackUp_doing(object sender, DoWorkEventArgs e)
		{
			bool sts = false;
			String dbName = BRK_DBNAME;
			WorkerBrkBackUp.ReportProgress(STT_PROGRESS_BARCNT);
			_brkErrMessage = string.Empty;
			// The dump is first written into SAVE_DIRPATH under the final file name, then zipped
			// into the chosen folder.
			string argFilePath = SAVE_DIRPATH + "/" + FileAccess.Instance.fileNameGet(_brkFilePath);

			//postgreでbackupをとる
			bool stsPostgre = DbManagement.Instance.PostgreBackup(dbName, argFilePath, _brkOption);
			WorkerBrkBackUp.ReportProgress(5000);

			// The temporary dump is deleted only after a successful zip. The result is OK only
			// when both the dump and the zip succeeded.
			if (CompressZip.Instance.CompressToZipFile(argFilePath, string.Empty, _brkFilePath + ".zip", ref (_brkErrMessage)))
			{
				FileAccess.Instance.fileDelete(argFilePath);
				if (stsPostgre)
				{
					sts = true;
				}
			}
			// The flag must be set before DoWork returns, because the completion handler reads it
			// to show OK or NG.
			resultFlagSet(dbName, sts);			
			WorkerBrkBackUp.ReportProgress(MAX_PROGRESS_BARCNT);
		}

		void WorkerBrkBackUp_changed(object sender, ProgressChangedEventArgs e)
		{
			// Runs on the UI thread, so the bar can be touched directly.
			progressBarBrkDb.Value = e.ProgressPercentage;
		}

		void WorkerBrkBackUp_end(object sender, RunWorkerCompletedEventArgs e)
		{
			// Runs on the UI thread after DoWork has set iBrkflag.
			if (iBrkflag == STS_OK)
			{
				LblBrkDbOK.Content = "OK";
			}
			else
			{
				LblBrkDbOK.Content = "NG";
			}

			//end処理
			if (WorkerBackUpped())
			{
				controlEnable();
			}
		}

		private bool postgreBackupOmm(string filePath)
		{
			bool sts = false;
			// Same flow as the BRK backup, but using the fm fields, the OMM bar and iOmmflag.
			_fmFilePath = filePath;
			
			progressBarOmmDb.Minimum = 0; 
			progressBarOmmDb.Maximum = MAX_PROGRESS_BARCNT;
			progressBarOmmDb.Value   = 0;
			
			WorkerOmmBackUp                    = new BackgroundWorker();
			WorkerOmmBackUp.DoWork            += new DoWorkEventHandler(WorkerOmmBackUp_doing);
			WorkerOmmBackUp.ProgressChanged   += new ProgressChangedEventHandler(WorkerOmmBackUp_changed);
			WorkerOmmBackUp.RunWorkerCompleted+= new RunWorkerCompletedEventHandler(WorkerOmmBackUp_end);
			WorkerOmmBackUp.WorkerReportsProgress = true;
			WorkerOmmBackUp.RunWorkerAsync();
			
			return sts;
		}

		private void WorkerOmmBackUp_doing(object sender, DoWorkEventArgs e)
		{
			bool sts = false;
			String dbName = OMM_DBNAME;
			WorkerOmmBackUp.ReportProgress(STT_PROGRESS_BARCNT);
			_fmErrMessage = string.Empty;
			// Temporary dump goes to SAVE_DIRPATH; only the .zip lands in the chosen folder.
			string argFilePath = SAVE_DIRPATH + "/" + FileAccess.Instance.fileNameGet(_fmFilePath);

			//postgreでbackupをとる
			bool stsPostgre = DbManagement.Instance.PostgreBackup(dbName, argFilePath, _fmOption);
			WorkerOmmBackUp.ReportProgress(5000);

			// Without a successful zip the temporary dump stays in SAVE_DIRPATH and the result is
			// NG.
			if (CompressZip.Instance.CompressToZipFile(argFilePath, string.Empty, _fmFilePath + ".zip", ref(_fmErrMessage)))
			{
				FileAccess.Instance.fileDelete(argFilePath);
				if (stsPostgre)
				{
					sts = true;
				}
			}
			resultFlagSet(dbName, sts);			
			WorkerOmmBackUp.ReportProgress(MAX_PROGRESS_BARCNT);
		}

		void WorkerOmmBackUp_changed(object sender, ProgressChangedEventArgs e)
		{
			progressBarOmmDb.Value = e.ProgressPercentage;
		}

		void WorkerOmmBackUp_end(object sender, RunWorkerCompletedEventArgs e)
		{
			// iOmmflag was set by WorkerOmmBackUp_doing before this handler runs.
			if (iOmmflag == STS_OK)
			{
				LblOmmDbOK.Content = "OK";
			}
			else
			{
				LblOmmDbOK.Content = "NG";
			}

			//3)end処理
			if (WorkerBackUpped())
			{
				controlEnable();
			}
		}

		/// <summary>
		/// BackUp終了処理
		/// </summary>
		private bool WorkerBackUpped()
		{
			return WorkerEnd();
		}

		/// <summary>
		/// 除外するテーブル指定　オプション取得処理
		/// </summary>
		/// <returns></returns>
		private bool SaveOptionGet(ref string brkOption, ref string fmOption)
		{
			bool sts = false;

			string strTarget = string.Empty;

			// Each line of the option file has the form NAME:text. For example, "BRK:abc" adds "
			// abc " to brkOption. Repeated lines accumulate, and text after a second colon is
			// dropped by Split.
			if (FileAccess.Instance.fileRead(POSTGRE_OPTION_FILEPATH, ref strTarget) == true)
			{
				StringReader reader = null;
				try
				{
					reader = new StringReader(strTarget);
					while (reader.Peek() >= 0)
					{
						string line = reader.ReadLine();
						if (line != null)
						{
							string[] Options = line.Split(':');
							// A BRK or OMM line with no colon throws on Options[1]. The catch
							// shows the message and stops reading the remaining lines.
							if (Options[0] == BRK_DBNAME)
							{
								brkOption = brkOption + " " + Options[1] + " ";
							}
							else if (Options[0] == OMM_DBNAME)
							{
								fmOption = fmOption + " "+ Options[1] + " ";
							}
						}
					}
				}
				catch (Exception e)
				{
					MessageBox.Show(e.Message, "Error", MessageBoxButton.OK);
				}
				finally
				{
					reader.Close();
				}
			}
			else
			{
				// Defaults used when the option file cannot be read: BRK gets blank options and
				// OMM gets a fixed option string naming two tables.
				brkOption = "  ";
				fmOption = " -T tmp_receive_info -T tmp_receive_info_process_history ";
			}
			// Always returns false; callers use only the ref outputs.
			return sts;
		}


		private bool postgreRestore(string dbName, string filePath)
		{
			if (dbName == BRK_DBNAME)
			{
				return postgreRestoreBrk(filePath);
			}
			else if (dbName == OMM_DBNAME)
			{
				return postgreRestoreOmm(filePath);
			}
			else
			{
				MessageBox.Show("No Database! ");
				return false;
			}
		}

		private bool postgreRestoreBrk(string filePath)
		{
			bool sts = false;
			// During restore this field holds the selected source file, either .zip or .sql.
			_brkFilePath = filePath;

			progressBarBrkDb.Minimum = 0;
			progressBarBrkDb.Maximum = MAX_PROGRESS_BARCNT;
			progressBarBrkDb.Value = 0;

			WorkerBrkRestore = new BackgroundWorker();
			WorkerBrkRestore.DoWork += new DoWorkEventHandler(WorkerBrkRestore_doing);
			WorkerBrkRestore.ProgressChanged += new ProgressChangedEventHandler(WorkerBrkRestore_changed);
			WorkerBrkRestore.RunWorkerCompleted += new RunWorkerCompletedEventHandler(WorkerBrkRestore_end);
			WorkerBrkRestore.WorkerReportsProgress = true;
			WorkerBrkRestore.RunWorkerAsync();
			return sts;
		}

		private void WorkerBrkRestore_doing(object sender, DoWorkEventArgs e)
		{
			bool sts = false;
			string dbName = BRK_DBNAME;
			WorkerBrkRestore.ReportProgress(STT_PROGRESS_BARCNT);
			_brkErrMessage = string.Empty;
			string argUnzipFilePath = _brkFilePath;
			string argUnzipFolderPath = SAVE_DIRPATH;
			string argDataPath = SAVE_DIRPATH;
			// Pre-command SQL for BRK, passed to PostgreRestore together with the data file.
			string preCmdPath = preCmdPathGet(POSTGRE_RESTORE_OPTION_BRKSQL);

			//	リストア	解答ﾌｫﾙﾀﾞ｜実行ファイル名
			if (FileAccess.Instance.extensionNameGet(_brkFilePath) == ".zip")
			{
				string unzipFile = string.Empty;
				if (CompressZip.Instance.UnCompressFromZipFile(_brkFilePath, argUnzipFolderPath, ref unzipFile, ref (_brkErrMessage)))
				{
					argUnzipFilePath = unzipFile;
					WorkerBrkRestore.ReportProgress(5000);
				}
				else
				{
					// Unzip failure marks NG and jumps the bar to the end, so WorkerEnd still sees
					// a final state.
					resultFlagSet(dbName, sts);
					WorkerBrkRestore.ReportProgress(MAX_PROGRESS_BARCNT);
					return;
				}
			}

			// sts stays false on failure, and the error text lands in _brkErrMessage.
			if (DbManagement.Instance.PostgreRestore(dbName, argDataPath, argUnzipFilePath, preCmdPath, ref (_brkErrMessage)))
			{
				sts = true;
			}
			
			resultFlagSet(dbName, sts);			
			WorkerBrkRestore.ReportProgress(MAX_PROGRESS_BARCNT);
		}

		void WorkerBrkRestore_changed(object sender, ProgressChangedEventArgs e)
		{
			progressBarBrkDb.Value = e.ProgressPercentage;
		}

		void WorkerBrkRestore_end(object sender, RunWorkerCompletedEventArgs e)
		{
			// Same OK/NG display as after backup, driven by iBrkflag.
			if (iBrkflag == STS_OK)
			{
				LblBrkDbOK.Content = "OK";
			}
			else
			{
				LblBrkDbOK.Content = "NG";
			}

			//3)end処理
			if (WorkerRestored())
			{
				controlEnable();
			}
		}

		private bool postgreRestoreOmm(string filePath)
		{
			bool sts = false;

			_fmFilePath = filePath;

			progressBarOmmDb.Minimum = 0; 
			progressBarOmmDb.Maximum = MAX_PROGRESS_BARCNT;
			progressBarOmmDb.Value   = 0;
			
			WorkerOmmRestore                    = new BackgroundWorker();
			WorkerOmmRestore.DoWork            += new DoWorkEventHandler(WorkerOmmRestore_doing);
			WorkerOmmRestore.ProgressChanged   += new ProgressChangedEventHandler(WorkerOmmRestore_changed);
			WorkerOmmRestore.RunWorkerCompleted+= new RunWorkerCompletedEventHandler(WorkerOmmRestore_end);
			WorkerOmmRestore.WorkerReportsProgress = true;
			WorkerOmmRestore.RunWorkerAsync();
			return sts;
		}

		private void WorkerOmmRestore_doing(object sender, DoWorkEventArgs e)
		{
			bool sts = false;
			string dbName = OMM_DBNAME;
			WorkerOmmRestore.ReportProgress(STT_PROGRESS_BARCNT);
			_fmErrMessage = string.Empty;
			string argUnzipFilePath = _fmFilePath;
			string argUnzipFolderPath = SAVE_DIRPATH;
			string argDataPath = SAVE_DIRPATH;

			// Uses the OMM-specific pre-command SQL file.
			string preCmdPath = preCmdPathGet(POSTGRE_RESTORE_OPTION_OMMSQL);

			//	リストア	解答ﾌｫﾙﾀﾞ｜実行ファイル名
			if (FileAccess.Instance.extensionNameGet(_fmFilePath) == ".zip")
			{
				argUnzipFolderPath = SAVE_DIRPATH;

				string unzipFile = string.Empty;
				if (CompressZip.Instance.UnCompressFromZipFile(_fmFilePath, argUnzipFolderPath, ref unzipFile, ref (_fmErrMessage)))
				{
					argUnzipFilePath = unzipFile;
					WorkerOmmRestore.ReportProgress(5000);
				}
				else
				{
					// Same early-exit rule as BRK: a final flag and a full bar so completion can
					// still be detected.
					resultFlagSet(dbName, sts);
					WorkerOmmRestore.ReportProgress(MAX_PROGRESS_BARCNT);
					return;
				}
			}
		   
			if (DbManagement.Instance.PostgreRestore(dbName, argDataPath, argUnzipFilePath, preCmdPath, ref (_fmErrMessage)) == true)
			{
				sts = true;
			}
			
			resultFlagSet(dbName, sts);			
			WorkerOmmRestore.ReportProgress(MAX_PROGRESS_BARCNT);
		}

		void WorkerOmmRestore_changed(object sender, ProgressChangedEventArgs e)
		{
			progressBarOmmDb.Value = e.ProgressPercentage;
		}

		void WorkerOmmRestore_end(object sender, RunWorkerCompletedEventArgs e)
		{

			// iOmmflag was set by WorkerOmmRestore_doing before this handler runs.
			if (iOmmflag == STS_OK)
			{
				LblOmmDbOK.Content = "OK";
			}
			else
			{
				LblOmmDbOK.Content = "NG";
			}

			//3)end処理
			if (WorkerRestored())
			{
				controlEnable();
			}
		}

		/// <summary>
		/// Restore終了処理
		/// </summary>
		/// <returns></returns>
		private bool WorkerRestored()
		{
			return WorkerEnd();
		}

		/// <summary>
		/// 終了処理
		/// </summary>
		/// <returns></returns>
		private bool WorkerEnd()
		{
			// Reads checkbox state at completion time. This works because the checkboxes stay
			// disabled for the whole run. Example: both checked, BRK done and OMM still STS_INIT
			// gives false.
			bool sts = false;	//END IS NOT COMPLETING

			if (CbBrkDb.IsChecked == true)
			{
				//	終了抑止
				if (iBrkflag == STS_INIT)
				{
					return sts;
				}
			}

			if (CbOmmDb.IsChecked == true)
			{
				//		終了抑止
				if (iOmmflag == STS_INIT)
				{
					return sts;
				}
			}
			
			// Reached when each checked database has an OK or NG flag, or when nothing is checked.
			return true;	//END IS COMPLETING
		}

		/// <summary>
		/// 事前処理　SQLファイルパス取得
		/// </summary>
		/// <param name="relativePath"></param>
		/// <returns></returns>
		private string preCmdPathGet(string relativePath)
		{
			// Joins the current directory and the name that fileNameGet returns for "./" plus the
			// given file, separated by "/".
			return FileAccess.Instance.currentDirectoryGet() + "/" + FileAccess.Instance.fileNameGet("./" + relativePath);
		}


		/// <summary>
		/// Process - Dialog Display ON
		/// </summary>
		/// <param name="msg"></param>
		private void waitDispOn( string msg )
		{
			// The window is kept in MessageProc so waitDispOff can close it later from the
			// dispatcher.
			MessageProc = new ProcMessageWindow( msg );
			MessageProc.ShowDialog();
		}

		/// <summary>
		/// Process - Thread ID - Dialog Display OFF
		/// </summary>
		private void waitDispOffByThread()
		{
			try
			{
				// The window belongs to the UI thread, so closing it from the helper thread has to
				// go through Dispatcher.Invoke. Invoke blocks until the close has run.
				this.Dispatcher.Invoke( new messageDelegate( waitDispOff ) );
			}
			catch( Exception ex )
			{
				// Failures are only written to the console; the helper thread ends either way.
				Console.WriteLine( "waitDispOffByThread: " + ex.Message );
			}
		}

		/// <summary>
		/// Process - Dialog Display OFF
		/// </summary>
		private void waitDispOff()
		{
			try
			{
				// If MessageProc is still null or already closed, the exception goes to the
				// console.
				MessageProc.Close();
			}
			catch( Exception ex )
			{
				Console.WriteLine( "waitDispOff: " + ex.Message );
			}
		}
	}
}
