/*
 * Drives a bar bound to the shared AlertBarVM singleton. It flashes a border in a colour picked
 * from a level the view model reports. When its content is double-clicked, it looks up a snapshot
 * in ClientCache and exposes that snapshot's fields, along with derived picture and tag names, to
 * a host. It relays the view model's cache updates and its own button clicks as events. Its menu
 * either starts or surfaces an external program, or stores the menu target in R6 and raises
 * BtnAlertListClick.
 */
using SYTERIA.IFIXControls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;


namespace SYTERIA.Alert.IFIXControls
{
    /// <summary>
    /// MarqueeBar.xaml 的交互逻辑
    /// </summary>
    public partial class MarqueeBar : UserControl
    {
        /// <summary>
        /// Both fields are read once in the constructor and point into the same sbBorder resource,
        /// so setting _colorAnimation.To changes what the next _storyboard.Begin animates to.
        /// </summary>
        private Storyboard _storyboard;
        private ColorAnimation _colorAnimation;
        /// <summary>
        /// Backing field for SelectedAlertSnap. It is filled by a successful double-click or by the
        /// setter, and otherwise by the getter with an empty snapshot.
        /// </summary>
        private SYTERIA.Data.AlertSnap _selectedAlertSnap;

        public MarqueeBar()
        {
            InitializeComponent();
            this.DataContext = AlertBarVM.Instance;
            
            // OnBackgroundFlashUpdated reads the level from the event's sender, not from its args.
            AlertBarVM.Instance.BackgroundFlashUpdated += this.OnBackgroundFlashUpdated;

            // The storyboard lives in bdFlash's resources, and its first child is the ColorAnimation
            // that flashes bdFlash's background from transparent.
            _storyboard = (Storyboard)bdFlash.FindResource("sbBorder");
            _colorAnimation = (ColorAnimation)_storyboard.Children[0];
        }

        /// <summary>
        /// Picks the flash colour from the level: 3 gives red, 2 yellow, 1 the RGB value below, and
        /// any other integer transparent. If the sender's text is not an integer, the storyboard
        /// stays stopped and nothing restarts.
        /// </summary>
        private void OnBackgroundFlashUpdated(object sender, EventArgs e)
        {
            int level = 0;
            // Stop before changing To, so each Begin starts a fresh flash in the new colour
            // instead of the previous one. Stop names this control, the one Begin ran on.
            _storyboard.Stop(this);
            if (int.TryParse(sender.ToString(), out level))
            {
                if (level == 3)
                {
                    _colorAnimation.To = Colors.Red;
                    _storyboard.Begin(this, true);
                }
                else if(level == 2)
                {
                    _colorAnimation.To = Colors.Yellow;
                    _storyboard.Begin(this, true);
                }
                else if (level == 1)
                {
                    _colorAnimation.To = Color.FromRgb(0x05, 0x27, 0xaf);
                    _storyboard.Begin(this, true);
                }
                else
                {
                    _colorAnimation.To = Colors.Transparent;
                    _storyboard.Begin(this, true);
                }
            }
        }

        public event EventHandler BtnAlertListClick;

        public event EventHandler BtnAlertPlateClick;

        /// <summary>
        /// Raises BtnAlertPlateClick with no sender or args. The empty catch absorbs anything
        /// thrown by a handler, and also the exception when no handler is attached.
        /// </summary>
        private void btnAlertPlate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                BtnAlertPlateClick(null, null);
            }
            catch { }
        }

        /// <summary>
        /// Only opens popMenu. BtnAlertListClick is raised later, from NavMenu_MenuItemClick, when
        /// a non-exe item is picked.
        /// </summary>
        private void btnAlertList_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                popMenu.IsOpen = true;
            }
            catch { }
        }

        /// <summary>
        /// Never returns null, because a missing snapshot is replaced by a new empty AlertSnap. The
        /// pass-through properties below can therefore read fields without null checks.
        /// </summary>
        public SYTERIA.Data.AlertSnap SelectedAlertSnap
        {
            get
            {
                if (_selectedAlertSnap == null)
                    _selectedAlertSnap = new Data.AlertSnap();
                return _selectedAlertSnap;
            }
            set
            {
                _selectedAlertSnap = value;
            }
        }

        public event EventHandler AlertBarDoubleClick;

        /// <summary>
        /// Reads the snapshot id from txtSnapId's text. Unparsable text leaves id at 0, and any id
        /// below 1 returns early. Only a snapshot that ClientCache finds is stored, and only then
        /// is AlertBarDoubleClick raised, with the boxed id as sender.
        /// </summary>
        private void alertContent_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            long id;
            long.TryParse(txtSnapId.Text, out id);
            if (id <= 0)
                return;
            var snap = ClientCache.Instance.GetSnapById(id);
            if (snap != null)
            {
                _selectedAlertSnap = snap;
                try
                {
                    AlertBarDoubleClick(id, e);
                }
                catch { }
            }
        }

        public string Category1
        {
            get
            {
                return this.SelectedAlertSnap.Category1;
            }
        }
        public string Category2
        {
            get
            {
                return this.SelectedAlertSnap.Category2;
            }
        }

        public string ObjectId
        {
            get
            {
                return this.SelectedAlertSnap.ObjectId;
            }
        }

        public string StationId
        {
            get
            {
                return this.SelectedAlertSnap.StationId;
            }
        }

        public string ProjectId
        {
            get
            {
                return this.SelectedAlertSnap.ProjectId;
            }
        }

        public string LineId
        {
            get
            {
                return this.SelectedAlertSnap.LineId;
            }
        }

        public string WindturbineId
        {
            get
            {
                return this.SelectedAlertSnap.WindturbineId;
            }
        }

        public string StationName
        {
            get
            {
                return this.SelectedAlertSnap.StationName;
            }
        }

        public string ProjectName
        {
            get
            {
                return this.SelectedAlertSnap.ProjectName;
            }
        }

        public string LineName
        {
            get
            {
                return this.SelectedAlertSnap.LineName;
            }
        }

        public string WindturbineName
        {
            get
            {
                return this.SelectedAlertSnap.WindturbineName;
            }
        }

        /// <summary>
        /// Uses the snapshot's own IFixPicture and falls back to GetPictureName when that is null,
        /// empty or whitespace.
        /// </summary>
        public string PicName
        {
            get
            {
               
                if(string.IsNullOrWhiteSpace(this.SelectedAlertSnap.IFixPicture))
                {
                    return GetPictureName();
                }
                return this.SelectedAlertSnap.IFixPicture;
            }
        }

        /// <summary>
        /// Same fallback pattern as PicName, using IFixTag and GetTagName.
        /// </summary>
        public string TagName
        {
            get
            {
                if (string.IsNullOrWhiteSpace(this.SelectedAlertSnap.IFixTag))
                {
                    return GetTagName();
                }
                return this.SelectedAlertSnap.IFixTag;
            }
        }

        /// <summary>
        /// Builds the tag from the text before the first '_' in StationId and the part after the
        /// first '_' in WindturbineId, adding one leading zero unless that part is three long. For
        /// example, "P1_A" with "W_12" gives "P1012.TGD", and with "W_123" gives "P1123.TGD". A
        /// WindturbineId with no '_' throws at Split()[1]; that is caught and "" is returned.
        /// </summary>
        private string GetTagName()
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(WindturbineId))
                {
                    var project = StationId.Split('_')[0];
                    var wid = WindturbineId.Split('_')[1];
                    if(wid.Length==3)
                    return string.Format("{0}{1}.TGD", project, wid);
                    else return string.Format("{0}0{1}.TGD", project, wid);
                }                    
            }
            catch {}
            return "";
        }

        /// <summary>
        /// Takes the PicMappingList entries for the station, then narrows them by turbine if one is
        /// set. Otherwise it narrows by category "SYZ" when Category1 is "SYZ" or Category2 is "5",
        /// and by "ZM" in every other case. Returns the first match's PicName, or "" when nothing
        /// matches or a lookup throws.
        /// </summary>
        private string GetPictureName()
        {
            try
            {
                var picMappings = ClientCache.Instance.PicMappingList;
                var query = picMappings.Where(q => q.StationId == StationId);
                if (!string.IsNullOrWhiteSpace(WindturbineId))
                {
                    query = query.Where(q => q.Windturbines.Contains(WindturbineId));
                }
                else if (Category1 == "SYZ" || Category2=="5")
                {
                    query = query.Where(q => q.Category == "SYZ");
                } else
                {
                    query = query.Where(q => q.Category == "ZM");
                }
                var obj = query.FirstOrDefault();
                if (obj != null)
                    return obj.PicName;
            }catch
            {
            }
            return "";
        }

        public event EventHandler AlertCacheUpdated;

        bool isReg = false;
        /// <summary>
        /// isReg keeps the handler attached at most once, so repeated calls can't make
        /// AlertCacheUpdated fire several times per update. UnRegisterUpdatedEvent reverses this
        /// and does nothing when not registered.
        /// </summary>
        public void RegisterUpdatedEvent()
        {
            if (!isReg)
            {
                AlertBarVM.Instance.AlertCacheUpdated += this.OnAlertCacheUpdated;
                isReg = true;
            }
        }

        public void UnRegisterUpdatedEvent()
        {
            if (isReg)
            {
                AlertBarVM.Instance.AlertCacheUpdated -= this.OnAlertCacheUpdated;
                isReg = false;
            }
        }

        /// <summary>
        /// Returns 1 when the cache holds any unconfirmed alert for the turbine whose Category2 or
        /// Category3 equals partName. Otherwise it returns 0, including when AlertInfos is null.
        /// </summary>
        public int GetWindturbinePartStatus(string wid, string partName)
        {
            // Ids without "01_" get it inserted after their second character, so "AB005" becomes
            // "AB01_005".
            if (!wid.Contains("01_"))
            {
                wid = wid.Insert(2, "01_");
            }
            var alertInfos = ClientCache.Instance.AlertInfos;
            if(alertInfos!=null)
            {
                var info = alertInfos.Where(q => q.IsConfirmed == false && q.WindturbineId == wid && (q.Category2 == partName || q.Category3 == partName)).FirstOrDefault();
                if (info != null)
                    return 1;
            }
            return 0;
        }

        /// <summary>
        /// Re-raises the view model's update as this control's AlertCacheUpdated, dropping sender
        /// and args.
        /// </summary>
        private void OnAlertCacheUpdated(object sender, EventArgs e)
        {
            AlertCacheUpdated(null, null);
        }

        public int R1 { get; set; }
        public int R2 { get; set; }
        public int R3 { get; set; }
        public int R4 { get; set; }
        public int R5 { get; set; }
        public string R6 { get; set; }
        public string R7 { get; set; }
        public string R8 { get; set; }
        public string R9 { get; set; }
        public string R10 { get; set; }

        /// <summary>
        /// For an "exe" item, in any letter case, a running process whose name matches the target's
        /// file name without extension has its window brought forward; otherwise the target is
        /// started. In both cases popMenu then closes. Any other item stores its target in R6,
        /// raises BtnAlertListClick and leaves popMenu open.
        /// </summary>
        private void NavMenu_MenuItemClick(object sender, EventArgs e)
        {
            var curMenu = this.navMenu.SelectedMenu;
            if (curMenu == null)
                return;
            if (curMenu.Category.Equals("exe", StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    try
                    {
                        string fileName = Data.CommonMethod.GetFileNameNoExtend(curMenu.Target.Trim());
                        var process = GetRunningInstance(fileName);
                        if (process == null)
                        {
                            process = new System.Diagnostics.Process();
                            // Shell execute must be off for output redirection; together with
                            // CreateNoWindow, the program starts without a console window. The
                            // output is read and dropped, so a full pipe never blocks the program.
                            process.StartInfo.UseShellExecute = false;
                            process.StartInfo.RedirectStandardOutput = true;
                            process.StartInfo.FileName = curMenu.Target;
                            process.StartInfo.CreateNoWindow = true;
                            process.Start();
                            process.BeginOutputReadLine();
                        }
                        else
                        {
                            HandleRunningInstance(process); //重新打开窗体
                        }
                    }
                    catch (Exception)
                    {
                        MessageBox.Show(curMenu.Title + "启动失败！");
                    }
                }
                finally
                {
                    popMenu.IsOpen = false;
                }
            }
            else
            {
                this.R6 = curMenu.Target;
                this.BtnAlertListClick(null, null);
            }
        }

        /// <summary>
        /// Process names carry no extension, which is why the caller strips it. With several
        /// matches, the first in the returned array is used.
        /// </summary>
        private System.Diagnostics.Process GetRunningInstance(string appName)
        {
            var processes = System.Diagnostics.Process.GetProcessesByName(appName);
            if (processes != null && processes.Length > 0)
            {
                return processes[0];
            }
            return null;
        }

        [System.Runtime.InteropServices.DllImport("User32.dll")]
        static extern bool ShowWindowAsync(IntPtr hWnd, int cmdShow);
        [System.Runtime.InteropServices.DllImport("User32.dll")]
        static extern bool SetForegroundWindow(IntPtr hWnd);
        /// <summary>
        /// Sends show command 3 to the process's main window asynchronously, then asks for that
        /// window to become the foreground window.
        /// </summary>
        private static void HandleRunningInstance(System.Diagnostics.Process instance)
        {
            ShowWindowAsync(instance.MainWindowHandle, 3);
            SetForegroundWindow(instance.MainWindowHandle);
        }
    }
}
