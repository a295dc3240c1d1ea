/*
 * Settings dialog for the shown history count, the shortcut pattern and the templates. Load first
 * raises OnLoad so the owner can set _DataController and _Setting, then fills the controls from
 * LocalJson and the stored template rows. Template edits only change the in-memory _Templates list
 * and queue models in _TemplateChanges. Nothing reaches the database until OK, which writes the
 * settings, replays the queue in order and saves the JSON.
 */
using Reclipboard.Models;
using Reclipboard.Observers;
using Retool.Utils;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using static Reclipboard.Models.TTemplateClipAddModifyModel;

namespace Reclipboard.Views
{
    /// <summary>
    /// 環境設定: the shown count, the shortcut pattern and the templates. OK saves, Cancel drops.
    /// </summary>
    public partial class TFmSetting : Form
    {
        #region Fields
        public TDataController? _DataController;
        public TSetting? _Setting;
        /// <summary>
        /// Raised from Load with the form as sender, before the controls are filled.
        /// </summary>
        public new event EventHandler? OnLoad;

        /// <summary>
        /// Row i of lbTemplate is _Templates[i]; TemplateListShow rebuilds the whole list after
        /// each change so the indexes stay aligned.
        /// </summary>
        readonly List<TTemplateClipAddModifyModel> _Templates = new();          // 一覧に表示しているテンプレート
        /// <summary>
        /// Holds each model at most once, and its _Mode decides whether OK inserts, updates or
        /// deletes it.
        /// </summary>
        readonly List<TTemplateClipAddModifyModel> _TemplateChanges = new();    // OK で反映する 追加・変更・削除
        #endregion

        public TFmSetting()
        {
            InitializeComponent();
        }

        #region Load
        private void TFmSetting_Load(object sender, EventArgs e)
        {
            try
            {
                // Handlers run before the null check, so they can assign _DataController and
                // _Setting; if either is still null, the controls keep their designer defaults.
                OnLoad?.Invoke(this, e);
                if (_DataController == null || _Setting == null) return;
                var json = _DataController._LocalJson;
                // Clamped into the control's range so an out-of-range stored value cannot throw,
                // e.g. a stored 500 shows as 300, the designer Maximum.
                nudCount.Value = Math.Max(nudCount.Minimum, Math.Min(nudCount.Maximum, json.VisualizedDataCount));
                // An index outside the three patterns falls back to 0, the first pattern.
                cbShortcut.SelectedIndex = json.ShortcutPtnInt >= 0 && json.ShortcutPtnInt < cbShortcut.Items.Count ? json.ShortcutPtnInt : 0;
                lblVersion.Text = _Setting.AppVerAndDotnetVerStr;
                foreach (var (text, date) in _DataController.GetClipboardAndTemplateList(_DataController._TemplateStrTableName))
                {
                    // Stored templates start as mModify and keep their insert date, which is their
                    // row key; they join _TemplateChanges only when edited or removed.
                    _Templates.Add(new TTemplateClipAddModifyModel(text, TTemplateClipAddModifyMode.mModify, date));
                }
                TemplateListShow();
            }
            catch (Exception r)
            {
                TLogger.Append("TFmSetting_Load " + r.Message, TLogger.TType.tError);
            }
        }
        #endregion

        #region テンプレート
        void TemplateListShow()
        {
            lbTemplate.Items.Clear();
            foreach (var t in _Templates)
            {
                // Line breaks are flattened for display only, e.g. "a\r\nb" shows as "a b", while
                // _ClipText keeps the original.
                lbTemplate.Items.Add(t._ClipText.Replace("\r", "").Replace("\n", " "));
            }
        }

        /// <summary>
        /// Null when nothing is selected (index -1).
        /// </summary>
        TTemplateClipAddModifyModel? SelectedTemplate => lbTemplate.SelectedIndex >= 0 ? _Templates[lbTemplate.SelectedIndex] : null;

        private void lbTemplate_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (SelectedTemplate is TTemplateClipAddModifyModel t) tbTemplate.Text = t._ClipText;
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            // An empty editor adds nothing.
            if (tbTemplate.Text.Length == 0) return;
            // The date is a placeholder; OK assigns the real insert time.
            var t = new TTemplateClipAddModifyModel(tbTemplate.Text, TTemplateClipAddModifyMode.mAdd, TDateTimeUtils.DateTimeZero);
            _Templates.Add(t);
            _TemplateChanges.Add(t);
            TemplateListShow();
        }

        /// <summary>
        /// A template added in this dialog stays an add with the new text.
        /// </summary>
        private void btnModify_Click(object sender, EventArgs e)
        {
            if (SelectedTemplate is not TTemplateClipAddModifyModel t || tbTemplate.Text.Length == 0) return;
            t._ClipText = tbTemplate.Text;
            // A model added in this dialog keeps mAdd, so it is inserted once with the new text. A
            // stored one stays mModify and is updated by its date.
            if (!_TemplateChanges.Contains(t)) _TemplateChanges.Add(t);
            TemplateListShow();
        }

        /// <summary>
        /// A template added in this dialog is just dropped; a stored one is removed on OK.
        /// </summary>
        private void btnRemove_Click(object sender, EventArgs e)
        {
            if (SelectedTemplate is not TTemplateClipAddModifyModel t) return;
            _Templates.Remove(t);
            // An unsaved add has no row yet, so removing it from the queue is enough.
            if (t._Mode == TTemplateClipAddModifyMode.mAdd)
            {
                _TemplateChanges.Remove(t);
            }
            else
            {
                // The model is already out of _Templates, so it stays queued only to delete its
                // row on OK.
                t._Mode = TTemplateClipAddModifyMode.mRemove;
                if (!_TemplateChanges.Contains(t)) _TemplateChanges.Add(t);
            }
            // Cleared because the selection it showed no longer exists.
            tbTemplate.Text = "";
            TemplateListShow();
        }
        #endregion

        private void btnDefault_Click(object sender, EventArgs e)
        {
            if (_DataController == null) return;
            // Applies the same clamp as Load to the initial default count.
            nudCount.Value = Math.Max(nudCount.Minimum, Math.Min(nudCount.Maximum, _DataController._IniVisualizedDataCount));
        }

        #region OK / Cancel
        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                if (_DataController == null) return;
                _DataController._LocalJson.VisualizedDataCount = (int)nudCount.Value;
                _DataController._LocalJson.ShortcutPtnInt = cbShortcut.SelectedIndex;
                // Rows are updated and removed by ins_datetime, so each add gets its own: one second
                // after the newest stored template, and after the add before it.
                var insDate = TDateTimeUtils.Now();
                var newest = _DataController.GetClipboardAndTemplateList(_DataController._TemplateStrTableName, 1);
                // For example, with now at 10:00:00 and the newest stored row at 10:00:05, the
                // first add gets 10:00:06 and the next gets 10:00:07.
                if (newest.Count > 0 && newest[0].Item2.AddSeconds(1) > insDate) insDate = newest[0].Item2.AddSeconds(1);
                foreach (var t in _TemplateChanges)
                {
                    switch (t._Mode)
                    {
                        case TTemplateClipAddModifyMode.mAdd:
                            _DataController.InsertClipOrTemplate(t._ClipText, insDate, TDataController.TTableClipOrTemplateMode.tTemplate);
                            insDate = insDate.AddSeconds(1);
                            break;
                        case TTemplateClipAddModifyMode.mModify:
                            // The row is found by the template's original insert date and given
                            // the new text.
                            _DataController.TemplateStrUpdate(t._ClipText, t._InsDate);
                            break;
                        case TTemplateClipAddModifyMode.mRemove:
                            _DataController.DeleteClipAndTemplate(t._InsDate, _DataController._TemplateStrTableName);
                            break;
                    }
                }
                // Saved only after every row is written; if an exception occurs earlier, the JSON
                // save and Close are skipped, and the error is shown with the dialog left open.
                _DataController.LocalJsonSave();
                Close();
            }
            catch (Exception r)
            {
                TLogger.Append("TFmSetting.btnOK_Click " + r.Message, TLogger.TType.tError);
                MessageBox.Show(r.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Nothing is written, and the queued changes go away with the form.
            Close();
        }
        #endregion
    }
}
