/*
 * Owns the tray icon and rebuilds its context menu from the clip and template lists it is given.
 * Menu items raise events that the owner handles, except the home-page item, which starts the URL
 * itself. The constructor shows the icon with only the fixed items, and Close hides and disposes
 * it.
 */
using Reclipboard.Models;
using Reclipboard.Observers;
using Reclipboard.Resources;
using Retool.Utils;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Reclipboard.Views
{
    #region タスクトレイ クラス TTaskbarController
    /// <summary>
    /// The tray icon and its menu: history entries, templates and the fixed items.
    /// </summary>
    public class TTaskbarController
    {
        #region Fields
        /// <summary>
        /// Longer entries are cut to this many characters plus an ellipsis.
        /// </summary>
        const int DEF_MENU_TEXT_LENGTH = 40;        // メニューに表示する文字数
        readonly TSetting _Setting;
        readonly TDataController _DataController;
        Form? _ParentForm;
        public NotifyIcon _NotifyIcon;

        public event EventHandler? OnQuit;
        public event EventHandler? OnClipOut;
        public event EventHandler? OnClearClip;
        public event EventHandler? OnSettingDialogGo;
        #endregion

        #region Methods - Constructor
        public TTaskbarController(TSetting setting, TDataController dataController)
        {
            _Setting = setting;
            _DataController = dataController;
            _NotifyIcon = new NotifyIcon
            {
                Icon = _Setting._Icon,
                Text = Title,
                ContextMenuStrip = new ContextMenuStrip(),
                Visible = true
            };
            // Empty lists give a menu with only the fixed items until the first real rebuild.
            MakeNotifyMenu(new List<(string, DateTime)>(), new List<(string, DateTime)>());
        }
        #endregion

        public string Title => _Setting.AppNameVersionName;

        public void ParentForm(Form form)
        {
            _ParentForm = form;
        }

        #region Menu
        /// <summary>
        /// Rebuilds the menu: the newest clips (as many as the shown-count setting), the templates,
        /// then the fixed items.
        /// </summary>
        public void MakeNotifyMenu(List<(string, DateTime)> clips, List<(string, DateTime)> templates)
        {
            try
            {
                var menu = _NotifyIcon.ContextMenuStrip;
                var colors = TMainObserver.ResourceToColors(_Setting._IsLightMode);
                // Colors are applied only when at least two come back: the first is the background
                // and the second the text.
                if (colors.Count >= 2)
                {
                    menu.BackColor = colors[0];
                    menu.ForeColor = colors[1];
                }
                // Cleared first so that repeated rebuilds do not stack items.
                menu.Items.Clear();
                int count = 0;
                foreach (var clip in clips)
                {
                    // The count is checked before it is incremented. With VisualizedDataCount 3
                    // and five clips, three items are added; with 0, none are. Templates have no
                    // limit.
                    if (count++ >= _DataController._LocalJson.VisualizedDataCount) break;
                    menu.Items.Add(ClipMenuItem(clip));
                }
                // The separator goes in only when there are templates to set apart.
                if (templates.Count > 0) menu.Items.Add(new ToolStripSeparator());
                foreach (var template in templates)
                {
                    menu.Items.Add(ClipMenuItem(template));
                }
                menu.Items.Add(new ToolStripSeparator());
                menu.Items.Add(ResourceMain.TitleEnvironmentalSetting, null, (s, e) => OnSettingDialogGo?.Invoke(s, e));
                menu.Items.Add("クリップボード履歴をクリア", null, (s, e) => OnClearClip?.Invoke(s, e));
                menu.Items.Add("ホームページを開く", null, OpenURLClick);
                menu.Items.Add("終了", null, (s, e) => OnQuit?.Invoke(s, e));
            }
            catch (Exception r)
            {
                TLogger.Append("MakeNotifyMenu " + r.Message, TLogger.TType.tError);
            }
        }

        /// <summary>
        /// One line, shortened. A click raises OnClipOut with a TClipOut as sender.
        /// </summary>
        ToolStripMenuItem ClipMenuItem((string, DateTime) clip)
        {
            // Tabs and line breaks are flattened so each entry fits on one menu line.
            var text = clip.Item1.Replace("\r", "").Replace("\n", " ").Replace("\t", " ");
            // For example, a 50-character text becomes its first 40 characters plus "…".
            if (text.Length > DEF_MENU_TEXT_LENGTH) text = text.Substring(0, DEF_MENU_TEXT_LENGTH) + "…";
            // "&" はアクセスキーにならないようにする。
            var item = new ToolStripMenuItem(text.Replace("&", "&&"));
            // The sender carries the full original text and its date, not the shortened label.
            item.Click += (s, e) => OnClipOut?.Invoke(new TClipOut(clip.Item1, clip.Item2), e);
            return item;
        }

        void OpenURLClick(object? sender, EventArgs e)
        {
            try
            {
                // A failure to start the URL is logged and otherwise ignored.
                System.Diagnostics.Process.Start(_Setting._OpenURL);
            }
            catch (Exception r)
            {
                TLogger.Append("OpenURL " + r.Message + " " + _Setting._OpenURL, TLogger.TType.tError);
            }
        }
        #endregion

        #region Close
        /// <summary>
        /// Hides and disposes the tray icon.
        /// </summary>
        public void Close()
        {
            // Hidden before disposal so the icon leaves the tray at once.
            _NotifyIcon.Visible = false;
            _NotifyIcon.Dispose();
        }
        #endregion
    }
    #endregion
}
