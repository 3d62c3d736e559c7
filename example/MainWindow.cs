// 示例：HMI宿主程序在这里取不到，这个窗口按控件需要的顺序做宿主的那份工作。
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using SYTERIA.Alert.IFIXControls;
using SYTERIA.Data;

namespace SYTERIA.IFIXControls.Example
{
    /// <summary>
    /// 上方滚动告警条，中间告警主界面，下方今日启停计划
    /// </summary>
    public class MainWindow : Window
    {
        private readonly TextBlock txtOpened = new TextBlock();
        private readonly MarqueeBar marqueeBar = new MarqueeBar();
        private readonly Shell shell = new Shell();

        /// <summary>
        /// WPF requires the UI thread to be a single-threaded apartment.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            // Run shows the window and pumps the dispatcher until the application shuts down,
            // which by default happens when this main window closes.
            new Application().Run(new MainWindow());
        }

        public MainWindow()
        {
            this.Title = "告警控件示例";

            // 今日启停计划由宿主给出，库里没有谁填它，须在CurrentWork创建前设置
            ClientCache.Instance.SSPredictModels = new List<SSPredictModel>
            {
                new SSPredictModel { StationId = "MHS_FDC", SSFlag = 1, Num = "3" },
                new SSPredictModel { StationId = "MHS_FDC", SSFlag = 1, Num = "7" },
                new SSPredictModel { StationId = "NSS_FDC", SSFlag = 0, Num = "12" }
            };
            CurrentWork currentWork = new CurrentWork();

            // 这些事件在控件里不判空，须先订阅；AlertCacheUpdated须在RegisterUpdatedEvent之前
            marqueeBar.BtnAlertListClick += (s, e) => ShowOpened("画面 " + marqueeBar.R6);
            // The alert plate button switches the centre shell to its first tab.
            marqueeBar.BtnAlertPlateClick += (s, e) => shell.SelectedTabItemIndex = 0;
            marqueeBar.AlertBarDoubleClick += (s, e) => ShowOpened(marqueeBar.PicName + " / " + marqueeBar.TagName);
            // Each cache update rewrites the title with the status returned for part code fdj of
            // turbine MH001.
            marqueeBar.AlertCacheUpdated += (s, e) =>
                this.Title = "告警控件示例 - MH001发电机告警：" + marqueeBar.GetWindturbinePartStatus("MH001", "fdj");
            marqueeBar.RegisterUpdatedEvent();
            shell.AlertSnapDoubleClick += (s, e) => ShowOpened(shell.PicName + " / " + shell.TagName);
            shell.NavToHomeClick += (s, e) => ShowOpened("主页");
            shell.NavToMatrixClick += (s, e) => ShowOpened("风机矩阵");
            shell.NavToFJQTYPClick += (s, e) => ShowOpened("风机启停预判");

            // DockPanel docks children in the order they are added and, with the default
            // LastChildFill, stretches the last one. So shell, added last, fills the centre, and
            // txtOpened, docked to the bottom before currentWork, sits below it.
            DockPanel panel = new DockPanel();
            DockPanel.SetDock(marqueeBar, Dock.Top);
            DockPanel.SetDock(txtOpened, Dock.Bottom);
            DockPanel.SetDock(currentWork, Dock.Bottom);
            panel.Children.Add(marqueeBar);
            panel.Children.Add(txtOpened);
            panel.Children.Add(currentWork);
            panel.Children.Add(shell);
            this.Content = panel;

            // InitData comes before Active, and both run after all the handlers above are
            // attached, so any event raised while they run finds its subscriber.
            shell.InitData();
            shell.Active();
        }

        /// <summary>
        /// 显示宿主此时会打开的画面
        /// </summary>
        private void ShowOpened(string what)
        {
            txtOpened.Text = "打开：" + what;
        }
    }
}
