/*
 * Backs a WPF page that lists face alarm records in pages of 256 rows. The rows come either from
 * PostgreSQL for a date range or from a CSV and image folders exported earlier under ./export.
 * Load reads rt_alarm_history and rt_alarm_matching_info into DataTables and joins the registered
 * face onto each alarm by DetectId. The paging handlers then pass a 1-based start and an exclusive
 * end to mapView, which fills the collection bound to the list view. Export, enabled only by a
 * successful Load, rebuilds the export folders, writes rtinfo.csv and reginfo.csv and copies the
 * images. Import reads rtinfo.csv back; bLoadMap and bInportMap choose which table paging reads.
 */
namespace ASF900UtilityTool.Page
{
 using System;
 using System.Collections.Generic;
 using System.Collections.ObjectModel;
 using System.ComponentModel;
 using System.Data;
 using System.IO;
 using System.Resources;
 using System.Text;
 using System.Windows;
 using System.Windows.Controls;
 using ASF900UtilityTool.Mapping;
 using ASF900UtilityTool.Properties;
 using ASF900UtilityTool.Utility;
 using Npgsql;
 using NpgsqlTypes;
 using MessageBox = System.Windows.Forms.MessageBox;
 using MessageBoxButtons = System.Windows.Forms.MessageBoxButtons;
 using MessageBoxIcon = System.Windows.Forms.MessageBoxIcon;
 using FileAccess = ASF900UtilityTool.Utility.FileAccess;

 public partial class AlarmHistoryPage
 {
  /// <summary>
  /// Alarm rows from the last database Load. Its column order, set in dataTableRegist, is also the
  /// column order of rtinfo.csv, which Import reads back by position.
  /// </summary>
  private DataTable rtDataTable;
  /// <summary>
  /// Registration rows rebuilt on every export call and written to reginfo.csv; nothing else reads
  /// it.
  /// </summary>
  private DataTable regDataTable;
  /// <summary>
  /// DetectId to registered face path pairs from rt_alarm_matching_info, used to fill RegFace
  /// during Load and as the list of files copied on Export.
  /// </summary>
  private DataTable almDataTable;
  /// <summary>
  /// Rows read back from rtinfo.csv by Import, with the same six columns as rtDataTable.
  /// </summary>
  private DataTable impDataTable;

  /// <summary>
  /// True while rtDataTable is the table shown. Paging and the alarm-number jump test bInportMap
  /// first, so Import takes priority if both flags are set.
  /// </summary>
  private bool bLoadMap;
  private bool bInportMap;

  /// <summary>
  /// The paging pointers are 1-based record numbers. startPtr is the first row shown, endPtr is one
  /// past the last row shown, and totalPtr is the row count. All four are reset to 0 by
  /// pageViewInit.
  /// </summary>
  private int readPtr;
  private int startPtr;
  private int endPtr;
  private int totalPtr;

  /// <summary>
  /// Number of rows shown per page; viewPointerGet, PrevButton_Click and the Next step all rely on
  /// it.
  /// </summary>
  private const int PAGE_LIMIT_DATA = 256;
  private const int TTL_MAX_DATA = 99999999;
  private const string EXP_FILE_PATH = "./export";
  private const string EXP_FILE_NAME = "rtinfo.csv";
  private const string EXP_REGFILE_NAME = "reginfo.csv";
  /// <summary>
  /// Export writes the alarm list to this file and Import reads it back; Import requires it to
  /// exist.
  /// </summary>
  private const string EXP_INFO_FILE_PATH = EXP_FILE_PATH + "/" + EXP_FILE_NAME;
  private const string EXP_REGINFO_FILE_PATH = EXP_FILE_PATH + "/" + EXP_REGFILE_NAME;
  /// <summary>
  /// Alarm images are copied here keyed by camera number, and mapView resolves imported alarm
  /// images through SJ_ALM_FILE_PATH.
  /// </summary>
  private const string ALM_FILE_PATH = EXP_FILE_PATH + "/thumbnail";
  /// <summary>
  /// Registered face images are copied here keyed by DetectId, and mapView resolves imported
  /// registered images through SJ_REG_FILE_PATH.
  /// </summary>
  private const string REG_FILE_PATH = EXP_FILE_PATH + "/alarm";
  private const string TMPRCV_FILE_PATH =EXP_FILE_PATH + "/tmprcv";
  private const string SJ_ALM_FILE_PATH = ALM_FILE_PATH + "/";
  private const string SJ_REG_FILE_PATH = REG_FILE_PATH + "/";
  /// <summary>
  /// Placeholder image that Load puts in RegFace when no matching-info row shares the alarm's
  /// DetectId.
  /// </summary>
  private const string UNKNOWN_FACE_PATH = "./gender_unknown.png";

  /// <summary>
  /// Read-only view over m_mapping that is given to the list view as ItemsSource, so the page alone
  /// changes the items.
  /// </summary>
  private ReadOnlyObservableCollection<alarmHistoryMappingItem> Mapping
  {
   get;
   set;
  }

  private readonly ObservableCollection<alarmHistoryMappingItem> m_mapping =    new ObservableCollection<alarmHistoryMappingItem>();



  /// <summary>
  /// Mapping must exist before the list view is bound. InitializeComponent must run before
  /// pageViewInit and skipButton, because those write to named controls. Export and paging start
  /// disabled until data is loaded.
  /// </summary>
  public AlarmHistoryPage()
  {
   this.Mapping = new ReadOnlyObservableCollection<alarmHistoryMappingItem>(m_mapping);
   this.InitializeComponent();
   this.dataTableRegist();
   this.pageViewInit();
   this.ucAlarmFileLoad.ExportButton.IsEnabled = false;
   this.skipButton(false);
   this.faceAlarmDateRangeInit();
  }

  /// <summary>
  /// Fills the From date with the current time only when both ends of the range are empty, so a
  /// range the user typed survives a reload of the page.
  /// </summary>
  private void OnLoad(object sender, RoutedEventArgs e)
  {
   if (this.ucAlarmDateRange.TxtFrom.Text == string.Empty && this.ucAlarmDateRange.TxtTo.Text == string.Empty) {
    this.ucAlarmDateRange.TxtFrom.Text = DateTimeUtil.GetRangeDateTimeNow();
   }
  }

  private void ucBtnLoad_click(object sender, RoutedEventArgs e)
  {
   this.LoadButton_Click(sender, e);
  }

  /// <summary>
  /// Clears the list and switches to Load mode before querying. Export and paging are enabled only
  /// when LoadFaceData reports at least one row shown; on failure they keep their previous state.
  /// </summary>
  private void LoadButton_Click(object sender, RoutedEventArgs e)
  {
   this.mappingClear();
   this.bLoadMap = true;
   this.bInportMap = false;
   this.pageViewInit();
   if(LoadFaceData() == false) return;
   this.ucAlarmFileLoad.ExportButton.IsEnabled = true;
   this.skipButton(true);
   MessageBox.Show("Load Completed !!",
                             "Load",
                              MessageBoxButtons.OK,
                              MessageBoxIcon.Information);
  }

  private void ucBtnClear_click(object sender, RoutedEventArgs e)
  {
   this.ClearButton_Click(sender, e);
  }

  /// <summary>
  /// Returns the page to its start state: no data view, both flags off, empty date range, and
  /// Export and paging disabled.
  /// </summary>
  private void ClearButton_Click(object sender, RoutedEventArgs e)
  {
   this.ucAlarmFileLoad.ExportButton.IsEnabled = false;
   this.skipButton(false);
   this.pageViewInit();
   this.mappingClear();
   this.bLoadMap = false;
   this.bInportMap = false;
   this.faceAlarmDateRangeInit();
  }

  /// <summary>
  /// Moves the window back one page, clamping at record 1. With PAGE_LIMIT_DATA 256: startPtr 513
  /// becomes 257, and startPtr 200 becomes 1. viewPointerGet then recomputes endPtr. Buttons are
  /// disabled during the redraw and enabled again afterwards.
  /// </summary>
  private void PrevButton_Click(object sender, RoutedEventArgs e)
  {
   this.skipButton(false);
   if (this.startPtr > 1) {
    if (this.startPtr > PAGE_LIMIT_DATA) {
     this.startPtr -= PAGE_LIMIT_DATA;
    } else {
     this.startPtr = 1;
    }
    if (this.viewPointerGet(this.startPtr)) {
     this.readPtr = this.startPtr;
     if (this.bInportMap) {
      this.mapView(this.impDataTable, this.startPtr, this.endPtr);
     } else if (this.bLoadMap) {
      this.mapView(this.rtDataTable, this.startPtr, this.endPtr);
     }
    }
   }
   this.skipButton(true);
  }

  /// <summary>
  /// Advances one page. The guard uses &lt;= because endPtr is exclusive: with totalPtr 257, the
  /// first page has endPtr 257, and Next still reaches row 257. On the last page endPtr is totalPtr
  /// + 1, so Next does nothing.
  /// </summary>
  private void NextButton_Click(object sender, RoutedEventArgs e)
  {
   this.skipButton(false);
   if (this.totalPtr > 0 && this.endPtr <= this.totalPtr) {
    // The new start is the old exclusive end. The increment is then overwritten when
    // viewPointerGet recomputes endPtr; for example, old endPtr 257 gives startPtr 257 and endPtr
    // 513.
    this.startPtr = this.endPtr++;
    if (this.viewPointerGet(this.startPtr)) {
     this.readPtr = this.startPtr;
     if (this.bInportMap) {
      this.mapView(this.impDataTable, this.startPtr, this.endPtr);
     } else if (this.bLoadMap) {
      this.mapView(this.rtDataTable, this.startPtr, this.endPtr);
     }
    }
   }
   this.skipButton(true);
  }

  private void ucBtnImport_click(object sender, RoutedEventArgs e)
  {
   this.ImportButton_Click(sender, e);
  }

  /// <summary>
  /// Imports a previous export. The export folder, both image folders and rtinfo.csv must all
  /// exist, and each missing one is named in a single message. reginfo.csv is not checked or read
  /// here.
  /// </summary>
  private void ImportButton_Click(object sender, RoutedEventArgs e)
  {
   short chk = 0;
   string msg = "Data Nothing !!\n";
   string nomsg = "";

   this.mappingClear();

   this.bLoadMap = false;
   this.bInportMap = true;
   this.pageViewInit();
   // The subfolders are checked only when the export root exists, so a missing root produces one
   // message line, not four.
   if (!Directory.Exists(EXP_FILE_PATH)) {
    chk++;
    nomsg = "[export/...]\n";
   }
   if (chk == 0) {
    try {
     if (!Directory.Exists(ALM_FILE_PATH)) {
      chk++;
      nomsg += "[export/thumbnail/...]\n";
     }
     if (!Directory.Exists(REG_FILE_PATH)) {
      chk++;
      nomsg += "[export/alarm/...]\n";
     }
     if (!File.Exists(EXP_INFO_FILE_PATH)) {
      chk++;
      nomsg += "[export/rtinfo.csv]\n";
     }
    } catch (Exception ep) {
     MessageBox.Show(ep.Message,
                              "Import",
                               MessageBoxButtons.OK,
                               MessageBoxIcon.Exclamation);
    }
   }
   if (chk != 0) {
    msg += nomsg;
    MessageBox.Show(msg,
                             "Import",
                              MessageBoxButtons.OK,
                              MessageBoxIcon.Exclamation);
    return;
   }

   // Imported data is not in rtDataTable, so Export is disabled while the imported view is shown.
   this.ucAlarmFileLoad.ExportButton.IsEnabled = false;
   this.skipButton(true);

   string readFilePath = EXP_FILE_PATH + "/";
   string readFileName = EXP_FILE_NAME;
   try
   {
    // Read From Csv
    StreamReader rd;
    // The reader uses the platform's default decoding, while export writes Shift_JIS.
    rd = new StreamReader((readFilePath + readFileName), false);

    this.impDataTable = new DataTable();
    this.impDataTable.Columns.Add("CameraNo", typeof(Int64));
    this.impDataTable.Columns.Add("ShotDate", typeof(string));
    this.impDataTable.Columns.Add("DetectId", typeof(Int64));
    this.impDataTable.Columns.Add("RegFace", typeof(string));
    this.impDataTable.Columns.Add("AlmFace", typeof(string));
    this.impDataTable.Columns.Add("Score", typeof(decimal));
    // The first line is the header row that ConvertDataTableToCsv writes, so it is read and
    // dropped before the data loop.
    string line = rd.ReadLine();
    while ((line = rd.ReadLine()) != null)
    {
     if (line == null || line.Length < 0)
      break;
     // Fields are taken by position in rtDataTable's column order: CameraNo, ShotDate, DetectId,
     // RegFace, AlmFace, Score. A line with fewer than six fields throws, and the catch below ends
     // the import.
     string[] items = line.Split(',');
     DataRow row;

     row = this.impDataTable.NewRow();
     row["CameraNo"] = Convert.ToInt64(items[0]);
     row["ShotDate"] = items[1];
     row["DetectId"] = Convert.ToInt64(items[2]);
     row["RegFace"] = items[3];
     row["AlmFace"] = items[4];
     // Score is assigned as a string, and the DataTable converts it to the decimal column type.
     row["Score"] = items[5];

     this.impDataTable.Rows.Add(row);
    }
    rd.Close();
   }
   catch (Exception ex)
   {
    MessageBox.Show(ex.Message,
                              "Import",
                               MessageBoxButtons.OK,
                               MessageBoxIcon.Exclamation);
    return;
   }

   // Load View
   foreach (DataRow row in impDataTable.Rows)
   {
    // Counts rows one at a time so the total label ends equal to impDataTable.Rows.Count.
    this.totalAlarmAdd();
   }

   if (AlarmNo.Text != "")
   {
    try
    {
     this.readPtr = Convert.ToInt32(AlarmNo.Text);
     if (this.readPtr == 0) this.readPtr++;
    }
    catch
    {
     MessageBox.Show("Alarm no. Illegal !!",
                              "Import",
                               MessageBoxButtons.OK,
                               MessageBoxIcon.Exclamation);
     return;
    }
   }
   else
   {
    // pageViewInit left readPtr at 0, so this starts the view at record 1.
    this.readPtr++;
   }
   this.startPtr = this.readPtr;
   // With an empty CSV, totalPtr is 0, so this fails and endPtr stays 0. mapView then runs no
   // iterations and the list stays empty.
   if (!this.viewPointerGet(this.startPtr))
   {
    MessageBox.Show("Alarm data Nothing !!",
                              "Import",
                               MessageBoxButtons.OK,
                               MessageBoxIcon.Exclamation);
   }
   this.mapView(this.impDataTable, this.startPtr, this.endPtr);
   MessageBox.Show("Import Completed !!",
                            "Import",
                             MessageBoxButtons.OK,
                             MessageBoxIcon.Information);
  }

  private void ucBtnExport_click(object sender, RoutedEventArgs e)
  {
   this.ExportButton_Click(sender, e);
  }

  /// <summary>
  /// Rebuilds the export folder from the loaded data. Old image folders and both CSVs are deleted
  /// and the folders recreated. rtinfo.csv is written from rtDataTable, reginfo.csv is written from
  /// a fresh query, and the images are copied. Any delete or create failure stops the export with a
  /// message.
  /// </summary>
  private void ExportButton_Click(object sender, RoutedEventArgs e)
  {
   // Cleanup runs only when the export root already exists; on a first export the folders are
   // simply created.
   if (Directory.Exists(EXP_FILE_PATH))
   {
    if (!FileAccess.Instance.dirDelete(ALM_FILE_PATH))
    {
     MessageBox.Show("Export Incompleted(thumbnail delete) !!",
                              "Export",
                               MessageBoxButtons.OK,
                               MessageBoxIcon.Exclamation);
     return;
    }
    if (!FileAccess.Instance.dirDelete(REG_FILE_PATH))
    {
     MessageBox.Show("Export Incompleted(Alarm delete) !!",
                              "Export",
                               MessageBoxButtons.OK,
                               MessageBoxIcon.Exclamation);
     return;
    }
    if (File.Exists(EXP_INFO_FILE_PATH))
    {
     try
     {
      File.Delete(EXP_INFO_FILE_PATH);
     }
     catch
     {
      MessageBox.Show("Export Incompleted(rtinfo delete) !!",
                               "Export",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Exclamation);
      return;
     }
    }
    if (File.Exists(EXP_REGINFO_FILE_PATH))
    {
     try
     {
      File.Delete(EXP_REGINFO_FILE_PATH);
     }
     catch
     {
      MessageBox.Show("Export Incompleted(reginfo delete) !!",
                               "Export",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Exclamation);
      return;
     }
    }
   }

   if (!FileAccess.Instance.dirMake(ALM_FILE_PATH))
   {
    MessageBox.Show("Export Incompleted(thumbnail make) !!",
                             "Export",
                              MessageBoxButtons.OK,
                              MessageBoxIcon.Exclamation);
    return;
   }
   if (!FileAccess.Instance.dirMake(REG_FILE_PATH))
   {
    MessageBox.Show("Export Incompleted(alarm make) !!",
                             "Export",
                              MessageBoxButtons.OK,
                              MessageBoxIcon.Exclamation);
    return;
   }



   // Save Export File
   exportInfoSave(EXP_INFO_FILE_PATH);

   // Failures inside this call are written to the console only, so the image copies and the
   // completion message still follow.
   exportRegInfoSave(EXP_REGINFO_FILE_PATH);

   long camNo;
   string file;
   // Each alarm image is copied into the thumbnail folder keyed by its camera number. mapView
   // passes the same key to fileNameConvert when it shows imported data.
   foreach (DataRow row in rtDataTable.Rows)
   {
    camNo = (long)row["CameraNo"];
    file = (string)row["AlmFace"];

    FileAccess.Instance.fileCopy(camNo, file, ALM_FILE_PATH);
   }
   long Id;
   // Copies every matching-info row's registered image keyed by DetectId. This includes rows whose
   // DetectId has no alarm in the loaded date range.
   foreach (DataRow row in almDataTable.Rows)
   {
    Id = (long)row["DetectId"];
    file = (string)row["RegFace"];

    FileAccess.Instance.fileCopy(Id, file, REG_FILE_PATH);
   }
   MessageBox.Show("Export Completed !!",
                            "Export",
                             MessageBoxButtons.OK,
                             MessageBoxIcon.Information);
  }

  /// <summary>
  /// On Enter, jumps the view to the typed record number. Non-numeric input is ignored, numbers of
  /// 0 or below become 1, and a number above totalPtr leaves the current page unchanged.
  /// </summary>
  private void AlarmNo_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
  {
   if (e.Key == System.Windows.Input.Key.Return)
   {
    if (this.AlarmNo.Text == "") return;

    this.skipButton(false);
    int ptr;
    if (!int.TryParse(this.AlarmNo.Text, out ptr))
    {
     this.skipButton(true);
     return;
    }
    if (ptr <= 0) ptr = 1;

    if (this.viewPointerGet(ptr)) {
     this.startPtr = ptr;
     this.readPtr = ptr;
     if (this.bInportMap)
     {
      this.mapView(this.impDataTable, this.startPtr, this.endPtr);
     }
     else if (this.bLoadMap)
     {
      this.mapView(this.rtDataTable, this.startPtr, this.endPtr);
     }
    }
    this.skipButton(true);
   }
  }

  private void faceAlarmDateRangeInit() { 
   this.ucAlarmDateRange.TxtFrom.Text = "";
   this.ucAlarmDateRange.TxtTo.Text = "";
  }

  private void skipButton(bool status)
  {
   this.NextButton.IsEnabled = status;
   this.PrevButton.IsEnabled = status;
  }

  private void nextButton(bool status) {
   this.NextButton.IsEnabled = status;
  }

  private void prevButton(bool status) {
   this.PrevButton.IsEnabled = status;
  }

  /// <summary>
  /// Resets all paging pointers and clears both the total label and the alarm-number box. Every
  /// load, import and clear calls this before filling data.
  /// </summary>
  private void pageViewInit()
  {
   this.readPtr = 0;
   this.startPtr = 0;
   this.endPtr = 0;
   this.totalPtr = 0;
   this.TAlarmNo.Content = "";
   this.AlarmNo.Text = "";
  }

  private void totalAlarmAdd()
  {
   this.totalPtr++;
   this.TAlarmNo.Content = this.totalPtr.ToString();
  }

  /// <summary>
  /// Sets endPtr for a page starting at ptr and reports whether ptr is a valid record. With
  /// totalPtr 600: ptr 1 gives endPtr 257 (rows 1 to 256), ptr 513 gives 769, which is capped to
  /// 601 (rows 513 to 600), and ptr 601 returns false with endPtr unchanged.
  /// </summary>
  private bool viewPointerGet(int ptr)
  {
   bool result = false;
   if (ptr <= totalPtr) {
    endPtr = ptr + PAGE_LIMIT_DATA;
    if (endPtr > totalPtr) endPtr = totalPtr + 1;
    result = true;
   }
   return result;
  }

  /// <summary>
  /// Empties the shown items and rebinds the list. The console line shows the mode flags as they
  /// stand before the caller changes them.
  /// </summary>
  private void mappingClear()
  {
   if (this.bLoadMap) Console.WriteLine(" ----- Load Data View -----");
   if (this.bInportMap) Console.WriteLine("----- Import Data View -----");
   this.m_mapping.Clear();
   GC.Collect();
   this.m_listView.ItemsSource = this.Mapping;
  }

  /// <summary>
  /// Shows rows readStart through readEnd - 1, both 1-based, by turning them into 0-based DataRow
  /// indexes. For example, 257 and 513 read Rows[256] to Rows[511] and number the items 257 to 512.
  /// </summary>
  private void mapView(DataTable dt, int readStart, int readEnd)
  {
   int dataidx = readStart - 1;
   Int64 camNo;
   string shotDate;
   Int64 detectId;
   string regFace;
   string almFace;
   decimal score;
   string file;
   int dataEnd = readEnd - 1;

   this.m_mapping.Clear();
   GC.Collect();
   for (int i = dataidx; i < dataEnd; i++)
   {
    DataRow row = dt.Rows[i];
    camNo = (Int64)row["CameraNo"];
    shotDate = (string)row["ShotDate"];
    detectId = (Int64)row["DetectId"];
    // Imported rows hold the file names as they were in the database. The shown paths are rebuilt
    // inside the export folders from camera number and DetectId, the same keys Export copied the
    // files under.
    if (this.bInportMap) {
     string filePath = SJ_ALM_FILE_PATH;
     file = FileAccess.Instance.fileNameConvert(camNo, (string)row["AlmFace"]);
     almFace = Path.GetFullPath(filePath + file);
     filePath = SJ_REG_FILE_PATH;
     file = FileAccess.Instance.fileNameConvert(detectId, (string)row["RegFace"]);
     regFace = Path.GetFullPath(filePath + file);
    } else {
     almFace = (string)row["AlmFace"];
     regFace = (string)row["RegFace"];
    }
    score = (decimal)row["Score"];
    alarmHistoryMappingItem mapping = new alarmHistoryMappingItem(
                                                 i + 1,
                                                 almFace,
                                                 camNo,
                                                 shotDate,
                                                 detectId.ToString(),
                                                 score.ToString(),
                                                 regFace
    );
    m_mapping.Add(mapping);
   }
   this.m_listView.ItemsSource = this.Mapping;
  }

  /// <summary>
  /// Defines the two Load tables once in the constructor. The order of rtDataTable's columns sets
  /// the column order of rtinfo.csv and therefore the field positions Import reads.
  /// </summary>
  private void dataTableRegist()
  {
   // Create New DataTable.
   this.rtDataTable = new DataTable();

   // Add Column To DataTable
   this.rtDataTable.Columns.Add("CameraNo", typeof(Int64));
   this.rtDataTable.Columns.Add("ShotDate", typeof(string));
   this.rtDataTable.Columns.Add("DetectId", typeof(Int64));
   this.rtDataTable.Columns.Add("RegFace", typeof(string));
   this.rtDataTable.Columns.Add("AlmFace", typeof(string));
   this.rtDataTable.Columns.Add("Score", typeof(decimal));

   // Create New Alm DataTable.
   this.almDataTable = new DataTable();
   // Add Column To Alm DataTable
   this.almDataTable.Columns.Add("DetectId", typeof(Int64));
   this.almDataTable.Columns.Add("RegFace", typeof(string));
  }

  /// <summary>
  /// Empties the Load tables while keeping their columns. Rows are removed from the array that
  /// Select() returns, not while iterating Rows itself. Any exception is swallowed.
  /// </summary>
  private void dataTableInit()
  {
   // DataTable Init View
   if (this.rtDataTable != null)
   {
    try
    {
     Array.ForEach(this.rtDataTable.Select(), row => this.rtDataTable.Rows.Remove(row));
    }
    catch (Exception) { }
   }
   if (this.almDataTable != null) {
    try {
     Array.ForEach(this.almDataTable.Select(), row => this.almDataTable.Rows.Remove(row));
    } catch (Exception) { }
   }
 }

  /// <summary>
  /// Queries alarms for the entered date range and builds the first page. It returns true only when
  /// at least one row is shown; a failed connection, a rejected date range, an empty result or a
  /// query error all return false.
  /// </summary>
  private bool LoadFaceData()
  {
   bool result = false;
   this.dataTableInit();

   this.pageViewInit();

   NpgsqlConnection conn = null;
   if(!DbConnect.Instance.ConnectPostgre("OMM", ref conn)) return result;
   string sqlGetRtAlarmHistory = "SELECT * FROM rt_alarm_history";

   // CheckInputData gets the column name and both date texts and returns null to reject them, in
   // which case the opened connection is closed and Load fails.
   sqlGetRtAlarmHistory = npgsqlcmd.Instance.CheckInputData(sqlGetRtAlarmHistory,
                                                            "event_timestamp",
                                                            ucAlarmDateRange.TxtFrom.Text,
                                                            ucAlarmDateRange.TxtTo.Text
                                                           );

   // CheckInputData Failure
   if (sqlGetRtAlarmHistory == null)
   {
    conn.Close();
    return result;
   }

   string sqlGetRtAlarmMatchingInfo = "SELECT * FROM rt_alarm_matching_info";


   // SetParameter gets the same date texts again, presumably to bind them to the query that
   // CheckInputData returned.
   NpgsqlCommand command = npgsqlcmd.Instance.SetParameter(conn,
                                                 sqlGetRtAlarmHistory,
                                                 ucAlarmDateRange.TxtFrom.Text,
                                                 ucAlarmDateRange.TxtTo.Text
                                                );
   NpgsqlCommand command2 = new NpgsqlCommand(sqlGetRtAlarmMatchingInfo, conn);
   try
   {
    // Columns are read by position: 1 DetectId, 2 camera, 4 alarm image, 5 event timestamp
    // converted from UTC to local time, 6 score. Changing the table's column order changes what
    // lands in each field.
    NpgsqlDataReader dr = command.ExecuteReader();

    while (dr.Read())
    {
     DataRow row;
     Int64 detectId;
     Int64 CamNo;
     string almFace;
     decimal score;
     string shotDate;

     detectId = dr.GetInt64(1);
     CamNo = dr.GetInt64(2);
     almFace = dr.GetString(4);
     DateTime evtTmst = DateTimeUtil.ConvUTCToLocalDateTime(dr.GetDateTime(5));
     shotDate = evtTmst.ToString();
     score = dr.GetDecimal(6);

     row = this.rtDataTable.NewRow();
     row["CameraNo"] = CamNo;
     row["ShotDate"] = shotDate;
     row["DetectId"] = detectId;
     // Each alarm starts with the placeholder image; the join below replaces it when a
     // matching-info row exists.
     row["RegFace"] = Path.GetFullPath(UNKNOWN_FACE_PATH);
     row["AlmFace"] = almFace;
     row["Score"] = score;

     this.rtDataTable.Rows.Add(row);
    }
    // The first reader is closed before the second command runs, because Npgsql allows only one
    // open reader per connection.
    dr.Close();
    // Alm DataTable Load
    NpgsqlDataReader almDr = command2.ExecuteReader();
    while (almDr.Read()) {
     Int64 id;
     DataRow row;
     string regFile;
     // Column 0 is taken as the DetectId key and column 2 as the registered image path.
     id = almDr.GetInt64(0);
     regFile = almDr.GetString(2);
     // Add To Alm Datatable
     row = this.almDataTable.NewRow();
     row["DetectId"] = id;
     row["RegFace"] = regFile;
     this.almDataTable.Rows.Add(row);
    }
    almDr.Close();

    // Nested scan joining each alarm to the first matching-info row with the same DetectId; later
    // duplicates are ignored. The cost grows with alarms times matching rows.
    foreach (DataRow row in this.rtDataTable.Rows) {
     Int64 rtDetectId;
     rtDetectId = (Int64)row["DetectId"];
     foreach (DataRow almRow in this.almDataTable.Rows) {
      Int64 almDetectId;
      almDetectId = (Int64)almRow["DetectId"];
      if (rtDetectId == almDetectId) {
       string regFile;
       regFile = (string)almRow["RegFace"];
       row["RegFace"] = regFile;
       break;
      }
     }
    }

    // Load View
    foreach (DataRow row in rtDataTable.Rows)
    {
     this.totalAlarmAdd();
    }

    if (AlarmNo.Text != "")
    {
     try
     {
      this.readPtr = Convert.ToInt32(AlarmNo.Text);
     }
     catch
     {
      MessageBox.Show("Alarm no. Illegal !!",
                               "Import",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Exclamation);
      conn.Close();
      return result;
     }
    }
    else
    {
     // pageViewInit left AlarmNo empty and readPtr at 0, so the first page starts at record 1.
     this.readPtr++;
    }
    this.startPtr = this.readPtr;
    if (!this.viewPointerGet(this.startPtr))
    {
     MessageBox.Show("Alarm data Nothing !!",
                              "Import",
                               MessageBoxButtons.OK,
                               MessageBoxIcon.Exclamation);
    }
    else
    {
     this.mapView(this.rtDataTable, this.startPtr, this.endPtr);
     result = true;
    }
    conn.Close();
   }
   catch (Exception ex)
   {
    MessageBox.Show(ex.Message,
                              "Import",
                               MessageBoxButtons.OK,
                               MessageBoxIcon.Exclamation);
    conn.Close();
   }
   // Rebinds the list whether or not the query succeeded, so the view shows whatever mapView last
   // put in m_mapping.
   this.m_listView.ItemsSource = this.Mapping;
   return result;
  }

  private void exportInfoSave(string filePass)
  {
   ConvertDataTableToCsv(this.rtDataTable, filePass, true);
  }

  //
  // Summary:
  //     Save Data Parameters DataTable Show.
    public void ConvertDataTableToCsv(DataTable dt, string csvPath, bool writeHeader)
    {
     Encoding encoding = Encoding.GetEncoding("Shift_JIS");
     StreamWriter sw = new StreamWriter(csvPath, false, encoding);

     int columnCount = dt.Columns.Count;
     int lastColumn = columnCount - 1;

     if (writeHeader) {
      for (int i = 0; i < columnCount; i++) {
       // Caption equals ColumnName unless it was set, so the header repeats the column names given
       // to Columns.Add.
       string field = dt.Columns[i].Caption;
       field = this.EncloseDoubleQuotesIfNeed(@field);

       sw.Write(field);
       if (lastColumn > i) {
        sw.Write(',');
       }
      }
      sw.Write("\r\n");
     }

     foreach (DataRow row in dt.Rows)
     {
      for (int i = 0; i < columnCount; i++) {
       string field = row[i].ToString();
       field = this.EncloseDoubleQuotesIfNeed(@field);
       sw.Write(field);
       if (lastColumn > i) {
        sw.Write(',');
       }
      }
      sw.Write("\r\n");
     }
     sw.Close();
 }

  /// <summary>
  /// Rebuilds regDataTable from rt_alarm_matching_info rows where delete_flg is 0, ordered by id,
  /// and writes it as reginfo.csv. V1_MODE selects 25 columns instead of 27. Any error, including a
  /// NULL in a column read without a DBNull check, is written to the console and the CSV is not
  /// written.
  /// </summary>
  private void exportRegInfoSave(string filePass)
  {
   // Create New DataTable.
   this.regDataTable = new DataTable();

   // Add Column To DataTable
   this.regDataTable.Columns.Add("Id", typeof(Int64));
   this.regDataTable.Columns.Add("UserId", typeof(short));
   this.regDataTable.Columns.Add("ThumbnailFilePath", typeof(string));
   this.regDataTable.Columns.Add("MatchingStatus", typeof(short));
   this.regDataTable.Columns.Add("FirstName", typeof(string));
   this.regDataTable.Columns.Add("Age", typeof(string));
   this.regDataTable.Columns.Add("Sex", typeof(string));
   this.regDataTable.Columns.Add("Remarks", typeof(string));
   this.regDataTable.Columns.Add("CreateDatetime", typeof(string));
   this.regDataTable.Columns.Add("UpdateDatetime", typeof(string));
   this.regDataTable.Columns.Add("Threshold", typeof(short));
   this.regDataTable.Columns.Add("MatchingListId", typeof(string));
   this.regDataTable.Columns.Add("RightEyeXPosition", typeof(int));
   this.regDataTable.Columns.Add("RightEyeYPosition", typeof(int));
   this.regDataTable.Columns.Add("LeftEyeXPosition", typeof(int));
   this.regDataTable.Columns.Add("LeftEyeYPosition", typeof(int));
   this.regDataTable.Columns.Add("ImgId", typeof(short));
   this.regDataTable.Columns.Add("Category", typeof(short));
   this.regDataTable.Columns.Add("DisplayStatus", typeof(short));
   this.regDataTable.Columns.Add("Extension10", typeof(string));
   this.regDataTable.Columns.Add("CenterUpperLipXPosition", typeof(int));
   this.regDataTable.Columns.Add("CenterUpperLipYPosition", typeof(int));
   this.regDataTable.Columns.Add("FaceFrameRect", typeof(string));
   this.regDataTable.Columns.Add("ExpireDate", typeof(string));
   this.regDataTable.Columns.Add("DeleteTypeFlg", typeof(short));
   this.regDataTable.Columns.Add("Area", typeof(string));
   this.regDataTable.Columns.Add("UnregistThreshold", typeof(short));

   // DataTable Init View
   if (this.regDataTable != null)
   {
    try
    {
     Array.ForEach(this.regDataTable.Select(), row => this.regDataTable.Rows.Remove(row));
    }
    catch (Exception) { }
   }

   NpgsqlConnection conn = null;
   if(!DbConnect.Instance.ConnectPostgre("OMM", ref conn)) return;

   // In V1 mode area and unregist_threshold are not selected, so those two columns stay DBNull and
   // are written as empty fields.
   if (Settings.Default.V1_MODE) {
    NpgsqlCommand command = new NpgsqlCommand("SELECT " +
                                              "rt_alarm_matching_info_id, user_id, thumbnail_file_path, matching_status, first_name, age, sex, remarks, " +
                                              "create_datetime, update_datetime, threshold, matching_list_id, right_eye_x_position, " +
                                              "right_eye_y_position, left_eye_x_position, left_eye_y_position, img_id, category, display_status, " +
                                              "extension_10, center_upper_lip_x_position, center_upper_lip_y_position, face_frame_rect, " +
                                              "expire_date, delete_type_flg " +
                                              "FROM rt_alarm_matching_info " +
                                              "WHERE delete_flg=0 " +
                                              "ORDER BY rt_alarm_matching_info_id ASC;", conn);
    try
    {
     NpgsqlDataReader dr = command.ExecuteReader();

     while (dr.Read())
     {
      DataRow row;
      Int64 Id; // = rt_alarm_matching_info_id
      short UserId; // = user_id
      string ThumbnailFilePath; // = thumbnail_file_path
      short MatchingStatus; // = matching_status

      string FirstName; // = first_name
      string Age; // = age
      string Sex; // = sex
      string Remarks; // = remarks

      string CreateDatetime; // = create_datetime
      string UpdateDatetime; // = update_datetime
      short Threshold; // = threshold
      string MatchingListId; // = matching_list_id
      int RightEyeXPosition; // = right_eye_x_position
      int RightEyeYPosition; // = right_eye_y_position
      int LeftEyeXPosition; // = left_eye_x_position
      int LeftEyeYPosition; // = left_eye_y_position
      short ImgId; // = img_id
      short Category; // = category
      short DisplayStatus; // = display_status

      string Extension10; // = extension_10
      int CenterUpperLipXPosition; // = center_upper_lip_x_position
      int CenterUpperLipYPosition; // = center_upper_lip_y_position
      string FaceFrameRect; // = face_frame_rect
      string ExpireDate; // = expire_date
      short DeleteTypeFlg; // = delete_type_flg

      Id = dr.GetInt64(0);
      UserId = dr.GetInt16(1);
      // Nullable text columns become empty strings and nullable numbers become 0. user_id,
      // matching_status, both datetimes, threshold, matching_list_id, img_id, display_status and
      // extension_10 are read directly and throw if NULL.
      ThumbnailFilePath = DBNull.Value.Equals(dr[2]) ? "" : (string)dr[2];
      MatchingStatus = dr.GetInt16(3);
      FirstName = DBNull.Value.Equals(dr[4]) ? "" : (string)dr[4];
      Age = DBNull.Value.Equals(dr[5]) ? "" : (string)dr[5];
      Sex = DBNull.Value.Equals(dr[6]) ? "" : (string)dr[6];
      Remarks = DBNull.Value.Equals(dr[7]) ? "" : (string)dr[7];
      CreateDatetime = DateTimeUtil.ConvUTCToLocalDateTime(dr.GetDateTime(8)).ToString();
      UpdateDatetime = DateTimeUtil.ConvUTCToLocalDateTime(dr.GetDateTime(9)).ToString();
      Threshold = dr.GetInt16(10);
      MatchingListId = dr.GetString(11);
      RightEyeXPosition = DBNull.Value.Equals(dr[12]) ? 0 : (int)dr[12];
      RightEyeYPosition = DBNull.Value.Equals(dr[13]) ? 0 : (int)dr[13];
      LeftEyeXPosition = DBNull.Value.Equals(dr[14]) ? 0 : (int)dr[14];
      LeftEyeYPosition = DBNull.Value.Equals(dr[15]) ? 0 : (int)dr[15];
      ImgId = dr.GetInt16(16);
      Category = DBNull.Value.Equals(dr[17]) ? (short)0 : (short)dr[17];
      DisplayStatus = dr.GetInt16(18);

      Extension10 = dr.GetString(19);
      CenterUpperLipXPosition = DBNull.Value.Equals(dr[20]) ? 0 : (int)dr[20];
      CenterUpperLipYPosition = DBNull.Value.Equals(dr[21]) ? 0 : (int)dr[21];
      FaceFrameRect = DBNull.Value.Equals(dr[22]) ? "" : (string)dr[22];
      // A NULL expiry date becomes an empty field; otherwise it is converted from UTC to local
      // time like the other timestamps.
      ExpireDate = DBNull.Value.Equals(dr[23]) ? "" : DateTimeUtil.ConvUTCToLocalDateTime(dr.GetDateTime(23)).ToString();
      DeleteTypeFlg = DBNull.Value.Equals(dr[24]) ? (short)0 : (short)dr[24];

      row = this.regDataTable.NewRow();
      row["Id"] = Id;
      row["UserId"] = UserId;
      row["ThumbnailFilePath"] = ThumbnailFilePath;
      row["MatchingStatus"] = MatchingStatus;
      row["FirstName"] = FirstName;
      row["Age"] = Age;
      row["Sex"] = Sex;
      row["Remarks"] = Remarks;
      row["CreateDatetime"] = CreateDatetime;
      row["UpdateDatetime"] = UpdateDatetime;
      row["Threshold"] = Threshold;
      row["MatchingListId"] = MatchingListId;
      row["RightEyeXPosition"] = RightEyeXPosition;
      row["RightEyeYPosition"] = RightEyeYPosition;
      row["LeftEyeXPosition"] = LeftEyeXPosition;
      row["LeftEyeYPosition"] = LeftEyeYPosition;
      row["ImgId"] = ImgId;
      row["Category"] = Category;
      row["DisplayStatus"] = DisplayStatus;
      row["Extension10"] = Extension10;
      row["CenterUpperLipXPosition"] = CenterUpperLipXPosition;
      row["CenterUpperLipYPosition"] = CenterUpperLipYPosition;
      row["FaceFrameRect"] = FaceFrameRect;
      row["ExpireDate"] = ExpireDate;
      row["DeleteTypeFlg"] = DeleteTypeFlg;

      this.regDataTable.Rows.Add(row);
     }
     // The CSV is written only after every row has been read, so an exception part way through
     // leaves no reginfo.csv.
     this.ConvertDataTableToCsv(this.regDataTable, filePass, true);
    }
    catch (Exception ex)
    {
     Console.WriteLine(ex.Message);
    }
   } else {
    NpgsqlCommand command = new NpgsqlCommand("SELECT " +
                                              "rt_alarm_matching_info_id, user_id, thumbnail_file_path, matching_status, first_name, age, sex, remarks, " +
                                              "create_datetime, update_datetime, threshold, matching_list_id, right_eye_x_position, " +
                                              "right_eye_y_position, left_eye_x_position, left_eye_y_position, img_id, category, display_status, " +
                                              "extension_10, center_upper_lip_x_position, center_upper_lip_y_position, face_frame_rect, " +
                                              "expire_date, delete_type_flg, area, unregist_threshold " +
                                              "FROM rt_alarm_matching_info " +
                                              "WHERE delete_flg=0 " +
                                              "ORDER BY rt_alarm_matching_info_id ASC;", conn);
    try
    {
     NpgsqlDataReader dr = command.ExecuteReader();

     while (dr.Read())
     {
      DataRow row;
      Int64 Id; // = rt_alarm_matching_info_id
      short UserId; // = user_id
      string ThumbnailFilePath; // = thumbnail_file_path
      short MatchingStatus; // = matching_status

      string FirstName; // = first_name
      string Age; // = age
      string Sex; // = sex
      string Remarks; // = remarks

      string CreateDatetime; // = create_datetime
      string UpdateDatetime; // = update_datetime
      short Threshold; // = threshold
      string MatchingListId; // = matching_list_id
      int RightEyeXPosition; // = right_eye_x_position
      int RightEyeYPosition; // = right_eye_y_position
      int LeftEyeXPosition; // = left_eye_x_position
      int LeftEyeYPosition; // = left_eye_y_position
      short ImgId; // = img_id
      short Category; // = category
      short DisplayStatus; // = display_status

      string Extension10; // = extension_10
      int CenterUpperLipXPosition; // = center_upper_lip_x_position
      int CenterUpperLipYPosition; // = center_upper_lip_y_position
      string FaceFrameRect; // = face_frame_rect
      string ExpireDate; // = expire_date
      short DeleteTypeFlg; // = delete_type_flg
      string Area; // = area
      short UnregistThreshold; // = unregist_threshold

      Id = dr.GetInt64(0);
      UserId = dr.GetInt16(1);
      ThumbnailFilePath = DBNull.Value.Equals(dr[2]) ? "" : (string)dr[2];
      MatchingStatus = dr.GetInt16(3);
      FirstName = DBNull.Value.Equals(dr[4]) ? "" : (string)dr[4];
      Age = DBNull.Value.Equals(dr[5]) ? "" : (string)dr[5];
      Sex = DBNull.Value.Equals(dr[6]) ? "" : (string)dr[6];
      Remarks = DBNull.Value.Equals(dr[7]) ? "" : (string)dr[7];
      CreateDatetime = DateTimeUtil.ConvUTCToLocalDateTime(dr.GetDateTime(8)).ToString();
      UpdateDatetime = DateTimeUtil.ConvUTCToLocalDateTime(dr.GetDateTime(9)).ToString();
      Threshold = dr.GetInt16(10);
      MatchingListId = dr.GetString(11);
      RightEyeXPosition = DBNull.Value.Equals(dr[12]) ? 0 : (int)dr[12];
      RightEyeYPosition = DBNull.Value.Equals(dr[13]) ? 0 : (int)dr[13];
      LeftEyeXPosition = DBNull.Value.Equals(dr[14]) ? 0 : (int)dr[14];
      LeftEyeYPosition = DBNull.Value.Equals(dr[15]) ? 0 : (int)dr[15];
      ImgId = dr.GetInt16(16);
      Category = DBNull.Value.Equals(dr[17]) ? (short)0 : (short)dr[17];
      DisplayStatus = dr.GetInt16(18);

      Extension10 = dr.GetString(19);
      CenterUpperLipXPosition = DBNull.Value.Equals(dr[20]) ? 0 : (int)dr[20];
      CenterUpperLipYPosition = DBNull.Value.Equals(dr[21]) ? 0 : (int)dr[21];
      FaceFrameRect = DBNull.Value.Equals(dr[22]) ? "" : (string)dr[22];
      ExpireDate = DBNull.Value.Equals(dr[23]) ? "" : DateTimeUtil.ConvUTCToLocalDateTime(dr.GetDateTime(23)).ToString();
      DeleteTypeFlg = DBNull.Value.Equals(dr[24]) ? (short)0 : (short)dr[24];
      // These two reads are the only differences from the V1 branch; the rest of the row mapping
      // is the same.
      Area = DBNull.Value.Equals(dr[25]) ? "" : (string)dr[25];
      UnregistThreshold = DBNull.Value.Equals(dr[26]) ? (short)0 : (short)dr[26];

      row = this.regDataTable.NewRow();
      row["Id"] = Id;
      row["UserId"] = UserId;
      row["ThumbnailFilePath"] = ThumbnailFilePath;
      row["MatchingStatus"] = MatchingStatus;
      row["FirstName"] = FirstName;
      row["Age"] = Age;
      row["Sex"] = Sex;
      row["Remarks"] = Remarks;
      row["CreateDatetime"] = CreateDatetime;
      row["UpdateDatetime"] = UpdateDatetime;
      row["Threshold"] = Threshold;
      row["MatchingListId"] = MatchingListId;
      row["RightEyeXPosition"] = RightEyeXPosition;
      row["RightEyeYPosition"] = RightEyeYPosition;
      row["LeftEyeXPosition"] = LeftEyeXPosition;
      row["LeftEyeYPosition"] = LeftEyeYPosition;
      row["ImgId"] = ImgId;
      row["Category"] = Category;
      row["DisplayStatus"] = DisplayStatus;
      row["Extension10"] = Extension10;
      row["CenterUpperLipXPosition"] = CenterUpperLipXPosition;
      row["CenterUpperLipYPosition"] = CenterUpperLipYPosition;
      row["FaceFrameRect"] = FaceFrameRect;
      row["ExpireDate"] = ExpireDate;
      row["DeleteTypeFlg"] = DeleteTypeFlg;
      row["Area"] = Area;
      row["UnregistThreshold"] = UnregistThreshold;

      this.regDataTable.Rows.Add(row);
     }
     this.ConvertDataTableToCsv(this.regDataTable, filePass, true);
    }
    catch (Exception ex)
    {
     Console.WriteLine(ex.Message);
    }
   }
   return;
  }
    /// <summary>
    /// Applies CSV quoting only to fields that need it, so plain values are written unchanged.
    /// </summary>
    private string EncloseDoubleQuotesIfNeed(string field)
    {
     if (NeedEncloseDoubleQuotes(field))
     {
      return EncloseDoubleQuotes(field);
     }
     return field;
    }

    /// <summary>
    /// Doubles each embedded quote and then wraps the field. For example, a"b becomes "a""b".
    /// </summary>
    private string EncloseDoubleQuotes(string field)
    {
     if (field.IndexOf('"') > -1)
     {
      field = field.Replace("\"", "\"\"");
     }
     return "\"" + field + "\"";
    }

    /// <summary>
    /// A field needs quoting when it contains a quote, comma, CR or LF, or when it starts or ends
    /// with a space or tab. Without quotes these characters would break the field or be trimmed by
    /// a reader.
    /// </summary>
    private bool NeedEncloseDoubleQuotes(string field)
    {
     return field.IndexOf('"') > -1
      || field.IndexOf(',') > -1
      || field.IndexOf('\r') > -1
      || field.IndexOf('\n') > -1
      || field.StartsWith(" ")
      || field.StartsWith("\t")
      || field.EndsWith(" ")
      || field.EndsWith("\t");
    }
 }
}
