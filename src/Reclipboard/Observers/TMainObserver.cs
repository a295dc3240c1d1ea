#region Using
// 独自ライブラリクラス群を利用するために
// Main 定義の下にて、 "TMainObserver" クラスを インスタンス化 "new TMainObserver();" しておく。
using Reclipboard.Properties;
using Reclipboard.Resources;
using Reclipboard.Models;
using Reclipboard.Views;


using Retool.Utils;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

using static Retool.Utils.TInterceptKeyboard;

using static Retool.Utils.TDarkModeCheck;

using MousePositionHook;

#endregion

namespace Reclipboard.Observers
{
    #region 拡張　クラス TMainObserver
    /// <summary>
    /// Wires the global keyboard and mouse hooks, a clipboard polling timer and the tray menu to
    /// TDataController. Copied text is stored as history, and a configured shortcut opens the
    /// history and template menu at the mouse position, where picking an item pastes it back into
    /// the window that was active before.
    /// </summary>
    public class TMainObserver : IDisposable
    {
        #region 日本語表示修正対応
        /// <summary>
        /// Sets the current thread's culture to ja-JP with a localized Gregorian calendar, so date
        /// formatting on this thread uses the Gregorian calendar.
        /// </summary>
        static private void LocalizeJP()
        {
            var cultureJp = new CultureInfo("ja-JP", true);
            cultureJp.DateTimeFormat.Calendar = new GregorianCalendar(GregorianCalendarTypes.Localized);
            System.Threading.Thread.CurrentThread.CurrentCulture = cultureJp;
        }
        #endregion



        #region Fields - Monitoring Thread
		TInterceptKeyboard _InterceptKeyboard = new TInterceptKeyboard();                            // キーボード情報を取るメソッド(デリゲート) KeyInterceptor.cs を一部修正
        /// <summary>
        /// A Windows Forms timer raises Tick on the UI thread, which the Clipboard calls in the
        /// tick handler need.
        /// </summary>
        private System.Windows.Forms.Timer _MainTimer = new System.Windows.Forms.Timer();           // クリップボード監視タイマー
        private MousePositionHook.TMouseHook _MouseHook = new MousePositionHook.TMouseHook();       // Mouse Hook
        public TSetting _Setting = new TSetting();                                                  // アプリの設定項目
        /// <summary>
        /// Built during field initialization, before the constructor body, so configuration, log
        /// directory and DB name are ready when the constructor runs; the JSON path is the app name
        /// with a .json extension.
        /// </summary>
        private TDataController _DataController = new TDataController(TFileUtils.ChangeExtension(TSystemUtils.GetAppName(), ".json"));
        public IntPtr _LastWinHandle = System.IntPtr.Zero;                                          // レクリップのショートカット実行時のアクティブウインドウを保存しておく。

        #endregion


        #region Fields - Controls
        public TFmSetting _FmSetting= new TFmSetting();                                       // 設定画面変数
        TKeyboardBuff _KeyboardBuff = new TKeyboardBuff();                          // コントロール、シフトのバッファ 
        private TTaskbarController _TaskbarController;                              // トレイアイコンの実装
        #endregion
        #region Methods - Constructor
        Form _parentForm;
        /// <summary>
        /// The constructor passes the still-null field to the tray controller; assigning this
        /// property later forwards the real form.
        /// </summary>
        public Form _ParentForm                                 // _TaskbarController 表示に渡すために必要。
        {
            get => _parentForm;
            set { _parentForm = value; _TaskbarController.ParentForm(value); }
        }
        /// <summary>
        /// Raised at the start of every timer tick, before the clipboard is read.
        /// </summary>
        public event EventHandler OnMainTimerEvent;             // Init 時にイベント代入。 
        /// <summary>
        /// Raised only after the user confirms quitting from the tray menu.
        /// </summary>
        public event EventHandler OnQuitReq;                    // Init 時にイベント代入。 

        public TMainObserver()
        {
            LocalizeJP();                           // 日本語日時表記システムの旧表記修正
            TLogger._LogDirName = _DataController._LogDir;
            #region キーボード イベント登録 を有効にする
            // Key downs and ups both feed _KeyboardBuff, whose modifier state drives the shortcut
            // check and Ctrl+C recording.
            _InterceptKeyboard.KeyDownEvent += new TInterceptKeyboard.KeyEventHandler(_InterceptKeyboard_KeyDownEvent);
            _InterceptKeyboard.KeyUpEvent += new TInterceptKeyboard.KeyEventHandler(_InterceptKeyboard_KeyUpEvent);
            _InterceptKeyboard.Hook();
            #endregion
            #region 監視スレッド
            // The first tick comes after 100 ms; the tick handler then switches the interval to
            // 1000 ms.
            _MainTimer.Interval = 100;
            _MainTimer.Tick += new EventHandler(_MainTimer_Tick);
            _MainTimer.Start();
            #endregion
            #region マウスフック _MouseHook
            _MouseHook.MouseMoveEvent += _MouseHook_MouseMoveEvent;     // イベント定義 マウスフック　MouseHook "MousePositionHook" で使用する場合は必ず記載しておく、
            _MouseHook.Hook();
            #endregion
            #region Taskbar (traybar) Controller
            // The theme is read once here, before the tray controller is built with these
            // settings.
            _Setting._IsLightMode = IsLightTheme();
            _TaskbarController = new TTaskbarController(_Setting, _DataController);
            _TaskbarController.ParentForm(_ParentForm); // 親フォームを渡す
            _TaskbarController.OnQuit += (_TaskbarController_OnQuit);
            _TaskbarController.OnClipOut += (_TaskbarController_OnClipOut);
            _TaskbarController.OnClearClip += (_TaskbarController_OnClearClip);
            _TaskbarController.OnSettingDialogGo += DoSettingDialogGo;  // 設定ダイアログを開く。
            #endregion
            #region Keyboard コントロールバッファ
            _KeyboardBuff.OnCtlCtl += _KeyboardBuff_OnCtlCtl;
            _KeyboardBuff.OnEscapeKey+=_KeyboardBuff_OnEscapeKey;
            #endregion
            _Setting._OpenURL = _DataController.GetConfigurationRoot("open_url");
            // クリップボード履歴テーブルが無ければ作成
            if(_DataController.GetTableName(_DataController._TableName) <= 0) { 
                // The clipboard table is created only when the lookup finds none or fails.
                _DataController.CreateClipboardTable();
            }
            // The template table checks for itself; the next call then trims history to the newest
            // 300 rows, matching the 300-row default the menu reads.
            _DataController.CreateTemplateStrTable();
            // 履歴が300件を超えたら古いのを削除
            _DataController.DeleteClipAndTemplate(300, _DataController._TableName);
        }
        #endregion

        /// <summary>
        /// Empties only the clipboard table; templates stay. _LastClipText is not reset, so the
        /// text now on the clipboard is not stored again until it changes.
        /// </summary>
        private void _TaskbarController_OnClearClip(object sender, EventArgs e)
        {
            try
            {
                if (System.Windows.Forms.MessageBox.Show("クリップボード履歴をクリアします", _TaskbarController.Title, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) { 
                    _DataController.DeleteClipAndTemplate(TDateTimeUtils.DateTimeZero, _DataController._TableName);
                }
            }
            catch (Exception r) { 
                System.Windows.Forms.MessageBox.Show(r.Message, _TaskbarController.Title, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        private void _TaskbarController_OnClipOut(object sender, EventArgs e)
        {
            try
            {
                // Ignored unless the sender is a TClipOut.
                if (sender is TClipOut clip)
                {
                    // Focus goes back to the window saved when the menu opened; _LastClipText is
                    // then set before the clipboard, so the next timer tick does not store the
                    // pasted text again, and Ctrl+V is sent to that window.
                    TWin32Api.SetForegroundWindow(_LastWinHandle);
                    _DataController._LastClipText = clip._ClipText;
                    System.Windows.Forms.Clipboard.SetText(clip._ClipText);
                    System.Windows.Forms.SendKeys.Send("^v");
                }
            }
            catch (Exception r)
            {
                System.Windows.Forms.MessageBox.Show(r.Message, _TaskbarController.Title, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// コンテクストメニュー ESCキー で、 閉じる
        /// </summary>
        private void _KeyboardBuff_OnEscapeKey(object sender, EventArgs e)
        {
            try
            {
                _TaskbarController._NotifyIcon.ContextMenuStrip.Hide();
            }
            catch (Exception){}
        }
        /// <summary>
        /// Checks whether the modifier state matches the chosen pattern. Alt down always rejects;
        /// NotShiftWin needs neither Win nor Shift, Shift needs Shift without Win, and ShiftWin
        /// needs both. Example: with Shift chosen, Shift+Win gives false. Any other pattern, or an
        /// exception, also gives false.
        /// </summary>
        bool ShortcutPtn()
        {
            try
            {
                if (_KeyboardBuff.IsAltKey) return false;
                switch (_DataController._LocalJson.ShortcutPtn)
                {
                    case TShortcutPtn.NotShiftWin:
                        if (_KeyboardBuff.IsWinKey) return false;
                        if (!_KeyboardBuff.IsShiftKey) return true;
                        break;
                    case TShortcutPtn.Shift:
                        if (_KeyboardBuff.IsWinKey) return false;
                        if (_KeyboardBuff.IsShiftKey) return true;
                        break;
                    case TShortcutPtn.ShiftWin:
                        if (_KeyboardBuff.IsWinKey && _KeyboardBuff.IsShiftKey) return true;
                        break;
                    default:
                        break;
                }
            }
            catch (Exception r)
            {
                TLogger.Append("ShortcutPtn " + r.Message, TLogger.TType.tError);
            }
            return false;
        }
        /// <summary>
        /// Runs for every Ctrl-Ctrl event: the foreground window is saved and focus moves to the
        /// menu even when ShortcutPtn rejects, but the menu is rebuilt and shown only when it
        /// accepts.
        /// </summary>
        private void _KeyboardBuff_OnCtlCtl(object sender, EventArgs e)
        {
            try
            {
                _LastWinHandle = TWin32Api.GetForegroundWindow();   // 現在のアプリケーションウインドウのハンドルを退避
                TWin32Api.SetForegroundWindow(_TaskbarController._NotifyIcon.ContextMenuStrip.Handle);  // フォーカスをアプリケーションウインドウに切り替える。(メニュー操作で戻ってこれるように)
                if (ShortcutPtn())
                {
                    // Each list is capped at 300 rows by GetClipboardAndTemplateList's default
                    // limit.
                    var clipList = _DataController.GetClipboardAndTemplateList(_DataController._TableName); // DB からレコードリスト取得 
                    var templateList = _DataController.GetClipboardAndTemplateList(_DataController._TemplateStrTableName); // テンプレートテーブル取得
                    _TaskbarController.MakeNotifyMenu(clipList, templateList);
                    // マルチモニターサポート アプリ内的に考える。
                    float nowScale = TDrawUtil.GetScaleFactorForPoint(_KeyboardBuff._LastMousePoint);
                    // The hooked mouse point is divided by that monitor's scale factor; e.g.
                    // (3000, 1500) at 1.5 becomes (2000, 1000) for ContextMenuStrip.Show.
                    Point menuPoint = new Point(
                        ((int)(_KeyboardBuff._LastMousePoint.X / nowScale)), ((int)(_KeyboardBuff._LastMousePoint.Y / nowScale))
                        );
                    _TaskbarController._NotifyIcon.ContextMenuStrip.Show(menuPoint);
                }
            }
            catch (Exception r)
            {
                Console.WriteLine(r.Message);
            }
        }

        private void _MouseHook_MouseMoveEvent(object sender, MouseEventArg e)
        {
            try
            {
                // Keeps the latest pointer position so the menu opens where the mouse is.
                _KeyboardBuff._LastMousePoint = e.Point;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// タスクトレイ　終了イベント (ステータスメニュー)
        /// </summary>
        private void _TaskbarController_OnQuit(object sender, EventArgs e)
        {
            try
            { 
                // With no OnQuitReq subscriber, no prompt is shown and nothing happens.
                if ((OnQuitReq != null) && (MessageBox.Show(TSystemUtils.GetAppName() + " アプリを終了します", _TaskbarController.Title, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes))
                {
                    OnQuitReq.Invoke(sender, e); // 終了メソッドにて _TaskbarController.Close　してトレイからアプリを消した後、ここから通す。
                }
            }catch(Exception)
            {

            }
        }
        #region Event Handlers
        /// <summary>
        /// 監視タイマー
        /// クリップボードの文字列が前回と異なれば履歴に追加する。
        /// </summary>
        private void _MainTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // The timer is stopped while the handler runs and restarted in finally, so ticks
                // never overlap and an exception does not leave polling off.
                _MainTimer.Stop();
                _MainTimer.Interval = 1000;
                if (OnMainTimerEvent != null) OnMainTimerEvent.Invoke(sender, e);
                string s = System.Windows.Forms.Clipboard.GetText();
                // Non-text clipboard content yields an empty string, which InsertClipOrTemplate
                // rejects without changing _LastClipText.
                if (_DataController._LastClipText != s)
                {
                    _DataController.InsertClipOrTemplate(s, TDateTimeUtils.Now(), TDataController.TTableClipOrTemplateMode.tClip);
                }
            }catch(Exception)
            {
                
            }
            finally
            {
                _MainTimer.Start();
            }
        }
        /// <summary>
        /// キーを離した時の監視。Ctrl+C でクリップボード文字列を履歴に追加する。
        /// </summary>
        private void _InterceptKeyboard_KeyUpEvent(object sender, TInterKeyEventArg e)
        {
            try
            {
                // Any letter key release closes the open context menu before the Ctrl+C check.
                if (e.KeyCode >= (int)Keys.A && e.KeyCode <= (int)Keys.Z)
                {
                    _TaskbarController._NotifyIcon.ContextMenuStrip.Hide();
                    KeysConverter kc = new KeysConverter();
                    // KeysConverter names Keys.C as "C", so only the C key passes this test.
                    var strKey = kc.ConvertToString(e.KeyCode);
                    if (strKey == "C")
                    {
                        if (_KeyboardBuff.IsCtrlKey)
                        {
                            string s = System.Windows.Forms.Clipboard.GetText();
                            // Ctrl+C is recorded as soon as the C key is released. IsCtrlKey stays
                            // set after a single Ctrl release, so a text already stored is skipped,
                            // as the timer does.
                            if (_DataController._LastClipText != s)
                            {
                                _DataController.InsertClipOrTemplate(s, TDateTimeUtils.Now(), TDataController.TTableClipOrTemplateMode.tClip);
                            }
                        }
                    }
                }
                // Modifier state is updated for every released key, after the Ctrl+C check has
                // read it.
                _KeyboardBuff.KeyCtrlShiftChange(e.KeyCode, TKeyboardBuff.TKeyUpDown.mkUP);
            }
            catch (Exception) { }
        }
        /// <summary>
        /// キー押下の監視。
        /// Ctrl Shift ボタンは 全て キャプチャ　
        /// </summary>
        private void _InterceptKeyboard_KeyDownEvent(object sender, TInterKeyEventArg e)
        {
            try
            {
                // Every pressed key is passed to _KeyboardBuff with mkDOWN, mirroring the key-up
                // handler.
                _KeyboardBuff.KeyCtrlShiftChange(e.KeyCode, TKeyboardBuff.TKeyUpDown.mkDOWN);
            }
            catch (Exception) { }
        }
        #endregion


        #region 設定ダイアログ
        /// <summary>
        /// OnLoad handler of the settings form: once the form loads, it assigns the controller and
        /// settings again and sets the title and icon.
        /// </summary>
        private void DoSettingDialogSetting(object sender, EventArgs e)
        {
            try
            {
                if (sender is TFmSetting frm)
                {
                    frm._DataController = _DataController;
                    frm._Setting = _Setting;
                    frm.Text = _TaskbarController.Title +" - "+ ResourceMain.TitleEnvironmentalSetting;
                    frm.Icon = _Setting._Icon;
                }
            }catch (Exception r)
            {
                System.Windows.Forms.MessageBox.Show(r.Message, _TaskbarController.Title, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }
        private void DoSettingDialogGo(object sender, EventArgs e)
        {
            try
            {
                // A new form is created on each request; the field refers only to the latest one.
                _FmSetting = new TFmSetting();
                _FmSetting._Setting = _Setting;
                _FmSetting._DataController = _DataController;
                _FmSetting.OnLoad += DoSettingDialogSetting;
                _FmSetting.Show();
            }
            catch (Exception r)
            {
                System.Windows.Forms.MessageBox.Show(r.Message, _TaskbarController.Title, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        } 
        #endregion

        #region ResourceToColors
        /// <summary>
        /// 名前空間 Reclipboard.Properties.Resources.ClrLight / ClrDark プロパティ使用。
        /// "RGB, RGB, RGB" の色代表文字列
        /// </summary>
        public static List<Color> ResourceToColors(bool islightMode)
        {
            List<Color> recColors = new List<Color>();
            try
            {
                // Splits the light or dark resource string on ',' and converts each piece with
                // TDrawUtil.StrToColor; on error the colors converted so far are returned.
                var recStrings = (islightMode ? Properties.Resources.ClrLight : Properties.Resources.ClrDark).Split(',');
                foreach (var recStr in recStrings)
                {
                    var c1 = TDrawUtil.StrToColor(recStr);
                    recColors.Add(c1);
                }
            }
            catch (Exception r)
            {
                TLogger.Append("ResourceToColors " + r.Message, TLogger.TType.tError);
            }
            return recColors;
        } 
        #endregion

        #region Close
        /// <summary>
        /// Stops the clipboard polling timer and unhooks the global keyboard and mouse hooks, as
        /// Dispose does; Close also removes the tray icon.
        /// </summary>
        public void Close()
        {
            _TaskbarController.Close();
            _InterceptKeyboard.UnHook();
            _MouseHook.UnHook();
            _MainTimer.Stop();
        }

        /// <summary>
        /// Exceptions are swallowed, so an error in one step skips the later ones without notice.
        /// </summary>
        public void Dispose()
        {
            try
            {
                _InterceptKeyboard.UnHook();
                _MouseHook.UnHook();
                _MainTimer.Stop();
            }
            catch (Exception)
            {

            }
        }
        #endregion
    }
    #endregion

    #region setting クラス
    /// <summary>
    /// Shared settings object: the observer sets _OpenURL and _IsLightMode, and the same instance
    /// goes to the tray controller and the settings form. Its getters build their strings and icons
    /// under one lock.
    /// </summary>
    public class TSetting
    {
        #region General Lock Object
        private readonly object _LockObj = new object();
        #endregion

        #region グローバル操作
        public string _OpenURL { get; set; } = "";
        #endregion

        #region v Methods - Constructor
        public TSetting()
        {
        }
        #endregion

        #region v Methods - ApplicationName
        public string AppNameVersionName
        {
            get
            {
                lock (_LockObj)
                {
                    return TSystemUtils.GetAppName() + " Ver " + TSystemUtils.GetAppVersionStr();
                }
            }
        }
        public string AppVerAndDotnetVerStr
        {
            get
            {
                lock(_LockObj)
                {
                    return AppNameVersionName + " (.NET " + TSystemUtils.GetDotnetVersion() + ")";

                }
            }
        }
        public System.Drawing.Icon RetoolIcon
        {
            get
            {
                lock (_LockObj)
                {
                    // A new Icon is built from the resource bytes on each read.
                    using (var mem = new System.IO.MemoryStream(Properties.Resources.RetoolIcon))
                    {
                        return new System.Drawing.Icon(mem);
                    }
                }
            }
        }
        public bool _IsLightMode = true;
        public System.Drawing.Icon _Icon
        {
            get {
                lock (_LockObj)
                {
                    return Reclipboard.Resources.ResourceMain.ReClipboardIcon;
                }
            }
        }
        #endregion
    } 
    #endregion
}
