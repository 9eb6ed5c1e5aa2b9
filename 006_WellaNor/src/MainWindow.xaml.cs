/*
 * Keeps a two-level tree of monitored servers: top-level nodes of type "0" and their child nodes
 * of type "1". The tree is loaded from and saved to XmlData, and each node is mirrored in
 * _dicServerList, keyed by its data id. The Add, Edit and Delete buttons change the tree, save it,
 * and enqueue a DB_UPDATE item for the monitoring process. Status results and alarm-setting
 * changes arrive through a static concurrent queue, which a 100 ms DispatcherTimer drains on the
 * UI thread. A status result updates a node's Status and may write a log entry, sound the alarm
 * and show the shared warning window.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace WellaNor
{
	/// <summary>
	/// MainWindow.xaml 
	/// </summary>
	public partial class MainWindow : Window
	{
		/// <summary>
		/// Data ID
		/// </summary>
		private long _dataId;

		/// <summary>
		/// Destroy timer
		/// </summary>
		private DispatcherTimer dispatcherTimer;

		/// <summary>
		/// Tree Source
		/// </summary>
		public ObservableCollection<TreeSource> TreeRoot { get; set; }

		/// <summary>
		/// ServerInfo
		/// </summary>
		private Dictionary<string, ServerControl> _dicServerList = new Dictionary<string, ServerControl>();

		/// <summary>
		/// Queue
		/// </summary>
		private static ConcurrentQueue<CtrlQueItem> _stsQueue = new ConcurrentQueue<CtrlQueItem>();

		/// <summary>
		/// Instance
		/// </summary>
		private PlaySoundAlarm _playSoundAlarm;

		/// <summary>
		/// [Constructor]
		/// </summary>
		public MainWindow()
		{
			// Must run first, because SetupLang and the binding below refer to elements created
			// from the XAML.
			InitializeComponent();

			SetupLang();

			//IP address, port number, configuration table
			TreeRoot = new ObservableCollection<TreeSource>();
			// Bound before ReadData runs. ReadData replaces and rebinds TreeRoot only when the
			// read succeeds, so on a failed read this empty collection stays shown.
			TreeFaceServer.ItemsSource = TreeRoot;

			// Besides building the tree, this sets _dataId to the highest data id loaded, which
			// BtnAdd_Click then counts up from.
			ReadData();

			// The tick handler runs on the dispatcher thread, so queued items are applied to the
			// tree and windows on the thread that owns them, even when Enqueue is called from
			// another thread.
			dispatcherTimer = new DispatcherTimer(DispatcherPriority.Normal);
			dispatcherTimer.Interval = TimeSpan.FromMilliseconds(100);
			dispatcherTimer.Tick += new EventHandler(DispatcherTimer_Tick);
			dispatcherTimer.Start();

			//Move to lower right
			double workAreaWidth = 0;
			double workAreaHeight = 0;
			// Work-area size minus window size puts the window in the lower-right corner, e.g. a
			// 1920-wide work area and a 400-wide window give Left 1520.
			workAreaWidth = SystemParameters.WorkArea.Width - this.Width;
			workAreaHeight = SystemParameters.WorkArea.Height - this.Height;

			Left = workAreaWidth;
			Top = workAreaHeight;

			//Sound Initialization
			_playSoundAlarm = new PlaySoundAlarm(ParamArr.GetParamStr("ERROR_SOUND_PATH"), ParamArr.GetParamInt("ERROR_SOUND_COUNT"));
		}

		/// <summary>
		/// Display language settings
		/// </summary>
		private void SetupLang()
		{
			// Captions are looked up by key from LangCtl, so the shown language follows whatever
			// LangCtl holds when the window is built.
			LblTitle.Content = LangCtl.GetText("msg0001");
			BtnAdd.Content = LangCtl.GetText("msg0002");
			BtnEdit.Content = LangCtl.GetText("msg0003");
			BtnDelete.Content = LangCtl.GetText("msg0004");
			BtnClose.Content = LangCtl.GetText("msg0006");
		}

		#region Infotool connection destination entry, edit, delete, close button
		/// <summary>
		/// Click Add
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void BtnAdd_Click(object sender, RoutedEventArgs e)
		{
			TreeSource SelectionTreeSource = (TreeSource)TreeFaceServer.SelectedItem;
			// Set to true whenever any node is selected, whether it is a top-level node or a
			// child.
			bool isSelectServerNode = false;
			if (SelectionTreeSource != null)
			{
				//If the parent is selected(DETECT_SVR), child node is added.
				isSelectServerNode = true;
			}

			// Add mode passes "-1" in place of an existing data id.
			FaceServerEdit win = new FaceServerEdit(FaceServerEdit.E_Mode.Add, isSelectServerNode, _dicServerList, "-1");
			win.Owner = this;
			bool? dialogResult = win.ShowDialog();
			if (dialogResult == true)
			{
				string nodeType = win.NodeType;
				string iPAddr = win.IPAddr;
				string portNo = win.IPPort;
				string name = string.Empty;

				// New ids count up from the highest id seen, e.g. loaded ids 1, 2 and 5 leave
				// _dataId at 5, so the new node gets 6.
				_dataId++;

				// The node name is always empty here. Where the node is placed depends on its type
				// and on the selection, as handled in AddNodeToTree.
				AddNodeToTree(nodeType, iPAddr, portNo, name, _dataId.ToString(), SelectionTreeSource);

				CollectionViewSource.GetDefaultView(TreeRoot).Refresh();

				// XML address change
				SaveData();

				// fRefresh stays false here. Only a delete asks the monitoring process for a
				// refresh.
				UpdateDataInd();
			}
		}

		/// <summary>
        /// Add node to tree
		/// </summary>
		/// <param name="nodeType"></param>
		/// <param name="ipAddr"></param>
		/// <param name="ipPort"></param>
		/// <param name="name"></param>
		/// <param name="dataId"></param>
		/// <param name="ts"></param>
		/// <returns></returns>
		private TreeSource AddNodeToTree(string nodeType, string ipAddr, string ipPort, string name, string dataId, TreeSource ts)
		{
			// Builds the tree node and a matching ServerControl, and places the node by type. The
			// node is returned even when its data id is a duplicate.
			TreeSource node = new TreeSource();
			node.NodeType = nodeType;
			node.IPAddr = ipAddr;
			node.IPPort = ipPort;
			node.IsExpanded = false;
			node.ServerName = name;
			node.DataId = Utils.GetInt(dataId, 0);

			// Type "0" nodes are drawn in aquamarine and all other types in yellow.
			if (nodeType == "0")
			{
				node.TextColor = new SolidColorBrush(Colors.Aquamarine);
			}
			else
			{
				node.TextColor = new SolidColorBrush(Colors.Yellow);
			}

			// A type "0" node goes at top level. Any other node goes under ts's parent when ts is
			// a child, or under ts itself when ts is top level, so the tree never grows past two
			// levels. The parent is expanded so the new node shows.
			if (nodeType == "0")
			{
				TreeRoot.Add(node);
			}
			else if (ts != null)
			{
				if (ts.Parent != null)
				{
					ts.Parent.Add(node);
					ts.Parent.IsExpanded = true;
				}
				else
				{
					ts.Add(node);
					ts.IsExpanded = true;
				}
			}

			// ServerControl keeps the raw dataId string in DataID, while the dictionary key is
			// node.DataId converted back to text.
			ServerControl ctrl = new ServerControl();
			ctrl.NodeType = Utils.GetInt(nodeType, 0);
			ctrl.IPAddr = ipAddr;
			ctrl.IPPort = ipPort;
			ctrl.DataID = dataId;
			ctrl.Name = name;
			ctrl.Status = node.Status;

			// On a duplicate key, the node already placed in the tree stays, the first
			// ServerControl keeps the key, and only a message is shown.
			if (!_dicServerList.ContainsKey(node.DataId.ToString()))
			{
				_dicServerList.Add(node.DataId.ToString(), ctrl);
			}
			else
			{
				//The registered data id already exists
				MessageBox.Show(LangCtl.GetText("mbx0005"), "", MessageBoxButton.OK, MessageBoxImage.Stop);
			}

			return node;
		}

		/// <summary>
        /// Load the settings and generate a tree
		/// </summary>
		private void ReadData()
		{
			// On a failed read, the current tree, dictionary and _dataId are left untouched.
			if (XmlData.ReadXml() == true)
			{
				// Read successful
				TreeFaceServer.ItemsSource = null;
				// ItemsSource was set to null above, so the control does not follow the rebuild
				// item by item. The new collection is bound at the end.
				TreeRoot = new ObservableCollection<TreeSource>();

				// Both are reset so that the dictionary and the id counter come only from the file
				// just read.
				_dataId = 0;
				_dicServerList.Clear();

				foreach (Broker bkr in XmlData.AsfServers.BrokerList)
				{
					// Children are found by scanning the whole FMNodeList for a matching BrokerID,
					// so a node whose BrokerID matches no broker is not loaded.
					TreeSource tsBrok = AddNodeToTree("0", bkr.IPAddr, bkr.IPPort, bkr.Name, bkr.DataID, null);

					// DataID increment
					if (_dataId < Utils.GetInt(bkr.DataID, 0))
					{
						// Keeps _dataId at the largest numeric DataID seen across brokers and
						// child nodes.
						_dataId = Utils.GetInt(bkr.DataID, 0);
					}

					foreach (FMNode fmn in XmlData.AsfServers.FMNodeList)
					{
						if (fmn.BrokerID == bkr.BrokerID)
						{
							AddNodeToTree("1", fmn.IPAddr, fmn.IPPort, fmn.Name, fmn.DataID, tsBrok);

							// DataID increment
							if (_dataId < Utils.GetInt(fmn.DataID, 0))
							{
								_dataId = Utils.GetInt(fmn.DataID, 0);
							}
						}
					}
				}

				TreeFaceServer.ItemsSource = TreeRoot;
			}
		}

		/// <summary>
        /// Save settings from the tree
		/// </summary>
		private void SaveData(bool renumber = false)
		{
            // Clear
			XmlData.InitData();

			// BrokerID, FMNodeID, assign sequential numbers starting at 1
			int indexBrok = 0;

			// Renumbering changes only the ids written to XmlData. The in-memory TreeSource ids
			// and the dictionary keys stay as they were until ReadData rebuilds them.
			if (renumber == true)
			{
				// _dataId,Start from 1
				_dataId = 0;
			}

			// Ids are written in tree order. With renumbering, two brokers with one child each get
			// broker 1, child 2, broker 3, child 4.
			foreach (TreeSource tsBrok in TreeRoot)
			{
				// BrokerID is the 1-based position of the broker in this save, not a stored value.
				// Name is always written empty.
				Broker newBrok = new Broker
				{
					BrokerID = (++indexBrok).ToString(),
					IPAddr = tsBrok.IPAddr,
					IPPort = tsBrok.IPPort,
					Name = "",
					DataID = renumber == false ? tsBrok.DataId.ToString() : (++_dataId).ToString(),
				};

				XmlData.AsfServers.BrokerList.Add(newBrok);

				if (tsBrok.Children != null)
				{
					// FMNodeID restarts at 1 for each broker. BrokerID links the child to the
					// index its broker was just given.
					int indexFmNode = 0;

					foreach (TreeSource tsFmn in tsBrok.Children)
					{
						FMNode newFMNode = new FMNode
						{
							BrokerID = indexBrok.ToString(),
							FMNodeID = (++indexFmNode).ToString(),
							IPAddr = tsFmn.IPAddr,
							IPPort = tsFmn.IPPort,
							Name = "",
							DataID = renumber == false ? tsFmn.DataId.ToString() : (++_dataId).ToString()
						};

						XmlData.AsfServers.FMNodeList.Add(newFMNode);
					}
				}
			}

			// On a write failure only a message is shown. The tree and XmlData still hold the new
			// data.
			if (XmlData.WriteXml() == false)
			{
				//Writing and displaying errors in the file
				MessageBox.Show(LangCtl.GetText("mbx0004"), "", MessageBoxButton.OK, MessageBoxImage.Stop);
			}
		}

		/// <summary>
		/// Click Edit
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void BtnEdit_Click(object sender, RoutedEventArgs e)
		{
			TreeSource selectTreeSource = (TreeSource)TreeFaceServer.SelectedItem;
			if (selectTreeSource == null)
			{
				//Execute the selection command and return.
				ConfirmSelection(BtnEdit.Content.ToString());
				return;
			}
			// Always false in edit mode. The selected node's id is passed so the dialog knows
			// which entry is being edited.
			bool isSelectServerNode = false;
			FaceServerEdit win = new FaceServerEdit(FaceServerEdit.E_Mode.Edit, isSelectServerNode, _dicServerList, selectTreeSource.DataId.ToString());
			win.Owner = this;
			// The dialog opens with the node's current values.
			win.NodeType = selectTreeSource.NodeType;
			win.IPAddr = selectTreeSource.IPAddr;
			win.IPPort = selectTreeSource.IPPort;
			bool? dialogResult = win.ShowDialog();
			if (dialogResult == true)
			{
                // Only the address and port are copied back. The node type from the dialog is not
                // applied.
                selectTreeSource.IPAddr = win.IPAddr;
				selectTreeSource.IPPort = win.IPPort;
				// XML address change
			}

			// Saving and notifying also run when the dialog was cancelled.
			SaveData();

			UpdateDataInd();
		}

		/// <summary>
		/// Click Delete
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void BtnDelete_Click(object sender, RoutedEventArgs e)
		{
			TreeSource selectTreeSource = (TreeSource)TreeFaceServer.SelectedItem;
			if (selectTreeSource == null)
			{
				//Execute the selection command and return.
				ConfirmSelection(BtnDelete.Content.ToString());
				return;
			}

			if (MessageBox.Show(LangCtl.GetText("mbx0003"), "", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
			{

				// ToArray takes a snapshot, so removing nodes while looping does not break the
				// enumeration of the live collection.
				foreach (var tsBr in TreeRoot.ToArray())
				{
					// Matching is by DataId only, so every node sharing the selected id is
					// removed. A removed top-level node takes all its children with it.
					if (tsBr.DataId == selectTreeSource.DataId)
					{
						// Remove the parent node first (to delete child nodes together).
						if (tsBr.Children != null)
						{
							foreach (var tsFm in tsBr.Children.ToArray())
							{
								tsBr.Children.Remove(tsFm);
							}
						}
						TreeRoot.Remove(tsBr);
					}
					else if (tsBr.Children != null)
					{
						foreach (var tsFm in tsBr.Children.ToArray())
						{
							if (tsFm.DataId == selectTreeSource.DataId)
							{
								tsBr.Children.Remove(tsFm);
							}
						}
					}
				}
			}
			else
			{
				// A "No" answer leaves everything unchanged, with no save and no notification.
				return;
			}

			// After a delete, ids are renumbered without gaps and written, then ReadData rebuilds
			// the tree and dictionary from the file, so the in-memory ids match the saved ones.
			SaveData(true);

			ReadData();
			UpdateDataInd(true);
		}

		/// <summary>
		/// Click Close
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void BtnClose_Click(object sender, RoutedEventArgs e)
		{
			// Hide this window
			Hide();
		}

		/// <summary>
		/// Display instructions when executing without selecting the list.
		/// </summary>
		/// <param name="btnName"></param>
		private void ConfirmSelection(string btnName)
		{
			// The mbx0001 text is formatted with the caption of the button that was pressed.
			MessageBox.Show(string.Format(LangCtl.GetText("mbx0001"), btnName));
		}

		#endregion

		#region Monitoring process notification processing, Queue operation

		/// <summary>
		/// Monitor the Queue.
		/// </summary>
		private void DispatcherTimer_Tick(object sender, EventArgs e)
		{
			// Drains every queued item in one tick, so a burst of results is handled together.
			// Items with any other ContCode are dropped.
			while (IsQueueEmpty() == false)
			{
				CtrlQueItem qitem = Dequeue();
				if (qitem.ContCode == CtrlQueItem.CONT_CODE.RESULT_STATUSCHECK)
				{
					// The same item is also forwarded to the status list window, if one is open.
					UpdateStatus(qitem);

					// Update administrator server status list data
					if (Common.recvStsWindowInstance != null)
					{
						Common.recvStsWindowInstance.UpdateStatus(qitem);
					}
				}
				else if (qitem.ContCode == CtrlQueItem.CONT_CODE.ALARM_CHECK_CHANGED)
				{
					// Sound Off/On
					AlarmCheckChanged(qitem);
				}
			}
		}

		/// <summary>
        /// Status update
        /// <para> Judgment processing for error notification</para>
		/// </summary>
		/// <param name="qitem">CtrlQueItem</param>
		private void UpdateStatus(CtrlQueItem qitem)
		{
			try
			{
				ClsEnum.E_MSG_ID mesId = ClsEnum.E_MSG_ID.NONE;
				string detectDttm = string.Empty;
				string repairDttm = string.Empty;
				// StrParam3 is a comma list: the message id name, then the detection time, then
				// the repair time. Any further fields are ignored, e.g. "ERR_CONN,t1,t2" gives
				// ERR_CONN, "t1" and "t2".
				string[] values = qitem.StrParam3.Split(',');
				if (values.Length >= 1)
				{
					for (int i = 0; i < values.Length; i++)
					{
						if (i == 0)
						{
							// A value that does not parse leaves mesId at the enum's default
							// value.
							Enum.TryParse(values[i], out mesId);
							continue;
						}
						if (i == 1)
						{
							detectDttm = values[i];
						}
						else if (i == 2)
						{
							repairDttm = values[i];
						}
					}
				}

				// A node matches only when its IP text, node type, port and data id all equal the
				// item's values. Only the first match is updated.
				foreach (TreeSource tree in TreeRoot)
				{
					if (tree.IPAddr == qitem.StrParam1
						&& Utils.GetInt(tree.NodeType, 0) == qitem.IntParam1 && Utils.GetInt(tree.IPPort, 0) == qitem.IntParam2 && tree.DataId == Utils.GetInt(qitem.StrParam2, 0))
					{
						tree.Status = qitem.IntParam3;

                        // Error alarm processing
						DisplayError(tree, null, mesId, detectDttm, repairDttm);

						// A top-level match stops the search here. A child match leaves the method
						// directly.
						break;
					}

					if (tree.Children != null)
					{
						foreach (var item in tree.Children)
						{
							if (item.IPAddr == qitem.StrParam1
								&& Utils.GetInt(item.NodeType, 0) == qitem.IntParam1 && Utils.GetInt(item.IPPort, 0) == qitem.IntParam2 && item.DataId == Utils.GetInt(qitem.StrParam2, 0))
							{
								item.Status = qitem.IntParam3;

								// Error alarm processing
								DisplayError(tree, item, mesId, detectDttm, repairDttm);

								return;
							}
						}
					}
				}
			}
			catch
			{
				// Ignore
			}
		}

		/// <summary>
		/// Error alarm processing
		/// </summary>
		/// <param name="brk"></param>
		/// <param name="fmn"></param>
		/// <param name="mesId"></param>
		/// <param name="detectDttm"></param>
		/// <param name="repairDttm"></param>
		private void DisplayError(TreeSource brk, TreeSource fmn, ClsEnum.E_MSG_ID mesId, string detectDttm, string repairDttm)
		{
			// NONE means a plain status update with no alarm.
			if (mesId == ClsEnum.E_MSG_ID.NONE)
			{
				return;
			}

			string logHead = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
			string title = string.Empty;
			string detail = string.Empty;
			int category = 0;

			// The title names the server kind and its IP in brackets. A child uses its own IP, not
			// its broker's.
			if (fmn == null)
			{
				title = LangCtl.GetText("msg0136"); // Main server
				title = title + " [" + brk.IPAddr + "]";
			}
			else
			{
				title = LangCtl.GetText("msg0137"); // Sub server 
				title = title + " [" + fmn.IPAddr + "]";
			}

			// Category 1 is always reported. Category 0 is reported only if it passes the time
			// window checked below.
			switch (mesId)
			{
				case ClsEnum.E_MSG_ID.START_SYSTEM:
					{
						title += LangCtl.GetText("msg2011");
						detail = LangCtl.GetText("msg2011D");
						category = 0;
						break;
					}
				case ClsEnum.E_MSG_ID.PCRESTART:
					{
						title += LangCtl.GetText("msg2004");
						// For a PC restart, the repair field is treated as an error code, not as a
						// time.
						detail = GetPCRestartMesDetail(repairDttm);
						category = 1;
						break;
					}
				case ClsEnum.E_MSG_ID.ERR_MDDB:
					{
						title += LangCtl.GetText("msg2005");
						detail = LangCtl.GetText("msg2005D");
						category = 1;
						break;
					}
				case ClsEnum.E_MSG_ID.ERR_DB:
					{
						title += LangCtl.GetText("msg2014");
						detail = LangCtl.GetText("msg2014D");
						category = 1;
						break;
					}
				case ClsEnum.E_MSG_ID.ERR_CONN:
					{
						title += LangCtl.GetText("msg2006");
						detail = LangCtl.GetText("msg2006D");
						category = 1;
						break;
					}
				case ClsEnum.E_MSG_ID.RECOVER_MDDB_INIT:
					{
						title += LangCtl.GetText("msg2009");
						detail = LangCtl.GetText("msg2009D1");
						category = 0;
						break;
					}
				case ClsEnum.E_MSG_ID.RECOVER_MDDB_BKUP:
					{
						title += LangCtl.GetText("msg2009");
						detail = LangCtl.GetText("msg2009D2");
						DateTime time;
						// The repair field is shown as a time in the msg2009F format, or as the
						// unknown text when it does not parse.
						if (DateTime.TryParse(repairDttm, out time))
						{
							string format = LangCtl.GetText("msg2009F");
							detail = string.Format(detail, time.ToString(format));
						}
						else
						{
							detail = string.Format(detail, LangCtl.GetText("msg2009UNK"));
						}

						category = 0;
						break;
					}
				case ClsEnum.E_MSG_ID.RECOVER_MDDB_IDERR:
					{
						title += LangCtl.GetText("msg2009");
						detail = LangCtl.GetText("msg2009D3");
						category = 0;
						break;
					}
				case ClsEnum.E_MSG_ID.RECOVER_DB_IDERR:
					{
						title += LangCtl.GetText("msg2015");
						detail = LangCtl.GetText("msg2015D3");
						category = 0;
						break;
					}
				case ClsEnum.E_MSG_ID.RESTART_SERVICE:
					{
						title += LangCtl.GetText("msg2010");
						detail = LangCtl.GetText("msg2010D");
						category = 0;
						break;
					}
				case ClsEnum.E_MSG_ID.RECOVER_MDDB_START:
					{
						title += LangCtl.GetText("msg2012");
						detail = LangCtl.GetText("msg2012D");
						category = 0;
						break;
					}
				case ClsEnum.E_MSG_ID.RECOVER_DB_START:
					{
						title += LangCtl.GetText("msg2016");
						detail = LangCtl.GetText("msg2016D");
						category = 0;
						break;
					}
				case ClsEnum.E_MSG_ID.PAGEFILE_INFO:
					{
						title += LangCtl.GetText("msg2013");
						detail = LangCtl.GetText("msg2013D");
						category = 1;
						break;
					}
				default:
					{
						// An unlisted id is only logged. No sound or window follows.
						LogUtil.Info(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE) + logHead + " " + title + "Unknown mesid. mesid=" + mesId);
						return;
					}
			}

			// Category 0 is display only within the specified time, Category 1 is always display
			if (category == 0)
			{
				// A category 0 event is shown only if detectDttm parses and is in the future or no
				// older than DISPLAY_WITHIN_MINUTES. With a limit of 10, an event 7 minutes old is
				// shown and one 12 minutes old is dropped. An unparsable time is always dropped.
				bool dispWithin = false;
				DateTime chkTime = DateTime.MinValue;
				if (DateTime.TryParse(detectDttm, out chkTime))
				{
					// Determine whether to display within the specified time
					try
					{
						if (DateTime.Now < chkTime)
						{
							dispWithin = true;
						}
						else if ((DateTime.Now - chkTime).TotalMinutes <= ParamArr.GetParamInt("DISPLAY_WITHIN_MINUTES"))
						{
							dispWithin = true;
						}
					}
					catch (Exception ex)
					{
						LogUtil.Error(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE) + Properties.Resources.ERRLOG_EXCEPTION + ex.ToString());
					}
				}

				if (mesId == ClsEnum.E_MSG_ID.START_SYSTEM)
				{
					// START_SYSTEM is always suppressed, so it only reaches the warning log.
					dispWithin = false;
				}

				// Special judgment logic (Apply regulations)
				if (dispWithin == true && mesId == ClsEnum.E_MSG_ID.RESTART_SERVICE && chkTime != DateTime.MinValue)
				{
					// A RESTART_SERVICE event raises the alarm only on exactly the
					// (SERVICE_RESTART_DETECT_COUNT + 1)-th detection of the same day-of-month for
					// that server. With a setting of 2, detections 1 and 2 are suppressed, 3 is
					// shown, and 4 onward are suppressed until the day number changes.
					try
					{
						// This local _dataId hides the field of the same name, and the field is
						// not changed. A child's own id is used when fmn is set.
						string _dataId = brk.DataId.ToString();
						if (fmn != null)
						{
							_dataId = fmn.DataId.ToString();
						}

						if (!_dicServerList.ContainsKey(_dataId))
						{
							dispWithin = false;
						}
						else
						{
							// The count lives in the server's ServerControl in _dicServerList, so
							// it persists between events until ReadData rebuilds the dictionary.
							EventInfo tmpInfo = _dicServerList[_dataId].EvSystemRecover;
							DateTime oldDetectTimer = tmpInfo.DetectedDttm;
							tmpInfo.DetectedDttm = chkTime;
							if (oldDetectTimer == DateTime.MinValue || oldDetectTimer.Day != chkTime.Day)
							{
								tmpInfo.DetectCount = 0;
							}

							// If you double count, apply the error alarm
							tmpInfo.DetectCount++;
							int applyCount = ParamArr.GetParamInt("SERVICE_RESTART_DETECT_COUNT") + 1;
							if (tmpInfo.DetectCount == applyCount)
							{
								dispWithin = true;
								// The counter is held at applyCount, so later detections on the
								// same day fall into the suppressing branch.
								tmpInfo.DetectCount = applyCount;
							}
							else if (tmpInfo.DetectCount > applyCount)
							{
								tmpInfo.DetectCount = applyCount;
								dispWithin = false;
							}
							else
							{
								dispWithin = false;
							}
						}
					}
					catch (Exception ex)
					{
						dispWithin = false;
						LogUtil.Error(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE) + Properties.Resources.ERRLOG_EXCEPTION + ex.ToString());
					}
				}

				// Ignore if it does not apply within the time
				if (dispWithin == false)
				{
					// Suppressed events are still logged, with line breaks escaped so that each
					// entry stays on one log line.
					LogUtil.Warn(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE) + Properties.Resources.LOG_MAINPROC_114
						+ logHead + " " + title + ":Category=" + category + ":DetectDttm=" + detectDttm + ":RepairDttm=" + repairDttm + ":" + detail.Replace("\r\n", "<CR><LF>").Replace("\n", "<LF>"));
					return;
				}
			}

			// Error Log
			LogUtil.Info(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE) + logHead + " " + title + ":Category=" + category + ":DetectDttm=" + detectDttm + ":RepairDttm=" + repairDttm + ":" + detail.Replace("\r\n", "<CR><LF>").Replace("\n", "<LF>"));

			// Sound Alarm
			if (category == 1 && ParamArr.GetParamInt("ERROR_SOUND_ONOFF") == 1)
			{
				// Sound starts only for category 1 and only while ERROR_SOUND_ONOFF is 1.
				AlarmSoundControl(1);
			}

			// Alarm Pop-UP
			if (ParamArr.GetParamInt("ERROR_WIN_POPUP") == 1)
			{
				// Close the Administrator Server List Window if it opens
				try
				{
					// Closing the status list window is best effort, and any exception is ignored.
					if (Common.recvStsWindowInstance != null)
					{
						Common.recvStsWindowInstance.Close();
					}
				}
				catch
				{
					// Ignore
				}
				// One WarningWindow is shared. It is created on first use, and its Closed handler
				// clears the reference so the next alarm creates a new one.
				if (Common.warnWinInstance == null)
				{
					Common.warnWinInstance = new WarningWindow();
					Common.warnWinInstance.Closed += WarnWinInstance_Closed;
				}

				Common.warnWinInstance.AddBadServer(logHead, title, detail, category);
				// Topmost is set, the window is shown, and Topmost is cleared again. This brings
				// the window to the front once without keeping it pinned above others.
				Common.warnWinInstance.Topmost = true;
				Common.warnWinInstance.Show();
				Common.warnWinInstance.Topmost = false;
			}
			else
			{
				LogUtil.Info(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE) + "It is a setting that does not display the popup window.");
			}
		}

		/// <summary>
		/// Get the detailed message to be output at the time of PC restart
		/// </summary>
		/// <param name="errCode"></param>
		/// <returns></returns>
		private string GetPCRestartMesDetail(string errCode)
		{
			// The generic detail is the fallback. With a code, e.g. "3", the key "msg2004D3" is
			// looked up, and an empty result falls back to msg2004DUNK formatted with the code.
			string result = LangCtl.GetText("msg2004D");
			try
			{
				if (!string.IsNullOrEmpty(errCode))
				{
					result = LangCtl.GetText("msg2004D" + errCode);
					if (string.IsNullOrEmpty(result))
					{
						result = string.Format(LangCtl.GetText("msg2004DUNK"), errCode);
					}
				}
			}
			catch (Exception ex)
			{
				LogUtil.Error(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE) + Properties.Resources.ERRLOG_EXCEPTION + ex.ToString());
			}

			return result;
		}

		/// <summary>
		/// Event processing when Window is closed
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void WarnWinInstance_Closed(object sender, EventArgs e)
		{
			// Since the window close button was pressed, stop the sound and release the instance
			Common.warnWinInstance = null;
			// Closing the warning window stops the alarm sound as well as releasing the shared
			// instance.
			AlarmSoundControl(0);
		}

		/// <summary>
		/// Database Monitoring Can Update DB Information
		/// </summary>
		/// <param name="fRefresh"></param>
		private void UpdateDataInd(bool fRefresh=false)
		{
			// fRefresh is sent as 1 or 0 in the DB_UPDATE item. Nothing is sent when no monitoring
			// process instance exists.
			if (Common.monitoringProcInstance != null)
			{
				// Can Update DB information
				CtrlQueItem newItem = new CtrlQueItem(CtrlQueItem.CONT_CODE.DB_UPDATE, fRefresh ? 1 : 0);
				Common.monitoringProcInstance.Enqueue(newItem);
			}

			// Close the Administrator Server List Window if it opens
			if (Common.recvStsWindowInstance != null)
			{
				Common.recvStsWindowInstance.Close();
			}
		}

		/// <summary>
		/// queue
		/// </summary>
		public void Enqueue(CtrlQueItem qitem)
		{
			// _stsQueue is static, so every MainWindow instance shares the same queue.
			if (_stsQueue == null)
			{
				return;
			}
			_stsQueue.Enqueue(qitem);
		}
		public CtrlQueItem Dequeue()
		{
			CtrlQueItem qitem = null;
			if (_stsQueue == null)
			{
				// Returns null when the queue is missing or TryDequeue finds it empty.
				return qitem;
			}
			_stsQueue.TryDequeue(out qitem);
			return qitem;
		}
		public bool IsQueueEmpty()
		{
			if (_stsQueue == null)
			{
				return true;
			}
			return _stsQueue.IsEmpty;
		}
		public bool QueueTryPeek(out CtrlQueItem qitem)
		{
			if (_stsQueue == null)
			{
				qitem = null;
				return false;
			}
			return _stsQueue.TryPeek(out qitem);
		}
		#endregion

		/// <summary>
		/// Do not close Window
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Window_Closing(object sender, CancelEventArgs e)
		{
			// Do not close 
			e.Cancel = true;

			// Hide this window
			Hide();
		}

		#region Sound Alarm Processing
		/// <summary>
		/// IntParam1 carries the on/off value. Switching off stops the sound at once, while
		/// switching on only lets the next category 1 alarm start it.
		/// </summary>
		private void AlarmCheckChanged(CtrlQueItem qitem)
		{
			// Sound On/Off
			int onoff = qitem.IntParam1;

			// Output log
			LogUtil.Debug(LogUtil.GetLogHead(LogUtil.LKind1.OPE, LogUtil.LKind2.NONE) + "The alarm sound ON / OFF setting has been changed. ON/OFF=" + onoff);

			// Save settings
			ParamArr.SetParamInt("ERROR_SOUND_ONOFF", onoff);
			// A write failure is only logged. The in-memory setting has already changed and stays
			// in effect.
			bool fWrite = ParamArr.WriteConfigXMLFile();
			if (fWrite == false)
			{
				LogUtil.Error(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE) + "Could not write ERROR_SOUND_ONOFF value to XML file.");
			}

			// If sound off, it will stop immediately.
			if (onoff == 0)
			{
				AlarmSoundControl(0);
			}
		}

		// Sound control
		public void AlarmSoundControl(int onoff)
		{
			// A value of 1 starts playback and any other value stops it. Exceptions are logged,
			// not rethrown.
			try
			{
				if (_playSoundAlarm != null)
				{
					LogUtil.Debug(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE) + Properties.Resources.LOG_MAINPROC_117 + (onoff == 1 ? "Start" : "Stop"));

					if (onoff == 1)
					{
						_playSoundAlarm.StartPlay();
					}
					else
					{
						_playSoundAlarm.StopPlay();
					}
				}
			}
			catch (Exception ex)
			{
				LogUtil.Error(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE) + Properties.Resources.ERRLOG_EXCEPTION + ex.ToString());
			}
		}
		#endregion

		/// <summary>
		/// Clear status before window "Administrator Server Status List" opens
		/// </summary>
		public void UpdateAllServerStatusForRecvSts()
		{
			// Each node's current status is pushed straight to the status list window as a
			// RESULT_STATUSCHECK item with an empty StrParam3, so the queue and DisplayError are
			// not involved. Each broker is sent before its children.
			foreach (TreeSource tree in TreeRoot)
			{
				CtrlQueItem qitem = new CtrlQueItem(CtrlQueItem.CONT_CODE.RESULT_STATUSCHECK, Utils.GetInt(tree.NodeType, 0), Utils.GetInt(tree.IPPort, 0), tree.Status, tree.IPAddr, tree.DataId.ToString(), "");

				// Update administrator server status list data
				if (Common.recvStsWindowInstance != null)
				{
					Common.recvStsWindowInstance.UpdateStatus(qitem);
				}

				if (tree.Children != null)
				{
					foreach (var item in tree.Children)
					{
						qitem = new CtrlQueItem(CtrlQueItem.CONT_CODE.RESULT_STATUSCHECK, Utils.GetInt(item.NodeType, 0), Utils.GetInt(item.IPPort, 0), item.Status, item.IPAddr, item.DataId.ToString(), "");

						// Update administrator server status list data
						if (Common.recvStsWindowInstance != null)
						{
							Common.recvStsWindowInstance.UpdateStatus(qitem);
						}
					}
				}
			}
		}
    }
}
