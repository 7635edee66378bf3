// Stand-in for DevExpress.Web.ASPxGridView and DevExpress.Web.Data: a data grid drawn as a plain HTML table.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Data;
using DevExpress.Web.ASPxClasses;
using DevExpress.Web.ASPxEditors;

namespace DevExpress.Data
{
    /// <summary>
    /// Implements a data grid control that draws its rows as a plain HTML table, together with its
    /// columns, summary items, templates, event arguments and data-edit event types. ASPxGridView
    /// selects rows from DataSource or DataSourceID on DataBind, or before drawing when only
    /// DataSourceID is set, and filters them by FilterExpression. It builds per-row template
    /// controls and keeps the keys of the shown rows in ViewState, so a later
    /// "DXCMD:StartEditRow:i" callback can look up row i's key. The edit state (EditNew/EditKey)
    /// also lives in ViewState, and the edit form is rebuilt from it in LoadViewState or
    /// CreateChildControls. UpdateEdit collects the form's values, raises RowValidating and then
    /// RowInserting or RowUpdating, and writes through the data source view. In this stub
    /// SummaryItemType has only Sum, while the DevExpress enum also has Count, Min, Max, Average
    /// and other values.
    /// </summary>
    public enum SummaryItemType { Sum }
}

namespace DevExpress.Web.ASPxGridView
{
    public class ASPxGridViewSettings
    {
        public bool ShowFilterRow { get; set; }
    }

    public class ASPxGridViewDetailSettings
    {
        public bool ShowDetailRow { get; set; }
    }

    public class GridViewColumn
    {
        public GridViewColumn() { Visible = true; VisibleIndex = int.MinValue; }
        public string Caption { get; set; }
        // Columns are drawn by VisibleIndex (declaration order when none); a negative one hides the column.
        public int VisibleIndex { get; set; }
        public bool Visible { get; set; }
    }

    public class GridViewDataColumn : GridViewColumn
    {
        public string FieldName { get; set; }
        // Drawn per row instead of the value; <%# Eval("field") %> and Container.KeyValue / VisibleIndex are available.
        [PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(GridViewDataItemTemplateContainer))]
        public ITemplate DataItemTemplate { get; set; }
        internal virtual string Format(object value) { return Convert.ToString(value, CultureInfo.CurrentCulture); }
        internal static string Format(object value, string format)
        {
            if (string.IsNullOrEmpty(format) || value == null || value is DBNull) return Convert.ToString(value);
            if (format.Contains("{0")) return string.Format(format, value);
            IFormattable f = value as IFormattable;
            return f != null ? f.ToString(format, CultureInfo.CurrentCulture) : Convert.ToString(value);
        }
    }

    public class GridViewDataTextColumn : GridViewDataColumn
    {
        TextBoxProperties properties = new TextBoxProperties();
        [PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public TextBoxProperties PropertiesTextEdit { get { return properties; } }
        internal override string Format(object value) { return Format(value, properties.DisplayFormatString); }
    }

    public class GridViewDataDateColumn : GridViewDataColumn
    {
        DateEditProperties properties = new DateEditProperties();
        [PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DateEditProperties PropertiesDateEdit { get { return properties; } }
        internal override string Format(object value) { return Format(value, properties.DisplayFormatString); }
    }

    public class GridViewColumnCollection : List<GridViewColumn> { }

    public class ASPxSummaryItem
    {
        public ASPxSummaryItem() { SummaryType = SummaryItemType.Sum; }
        public string FieldName { get; set; }
        public SummaryItemType SummaryType { get; set; }
    }

    public class ASPxSummaryItemCollection : List<ASPxSummaryItem> { }

    public class GridViewTemplates
    {
        [PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(GridViewDetailRowTemplateContainer))]
        public ITemplate DetailRow { get; set; }
        [PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(GridViewEditFormTemplateContainer), BindingDirection.TwoWay)]
        public ITemplate EditForm { get; set; }
    }

    public class GridViewBaseTemplateContainer : Control, INamingContainer, IDataItemContainer
    {
        public GridViewBaseTemplateContainer(object dataItem, int visibleIndex, object keyValue)
        {
            DataItem = dataItem; VisibleIndex = visibleIndex; KeyValue = keyValue;
        }
        public object DataItem { get; private set; }
        public int VisibleIndex { get; private set; }
        public object KeyValue { get; private set; }
        int IDataItemContainer.DataItemIndex { get { return VisibleIndex; } }
        int IDataItemContainer.DisplayIndex { get { return VisibleIndex; } }
    }
    public class GridViewDataItemTemplateContainer : GridViewBaseTemplateContainer
    {
        public GridViewDataItemTemplateContainer(object dataItem, int visibleIndex, object keyValue) : base(dataItem, visibleIndex, keyValue) { }
    }
    public class GridViewDetailRowTemplateContainer : GridViewBaseTemplateContainer
    {
        public GridViewDetailRowTemplateContainer(object dataItem, int visibleIndex, object keyValue) : base(dataItem, visibleIndex, keyValue) { }
    }
    public class GridViewEditFormTemplateContainer : GridViewBaseTemplateContainer
    {
        public GridViewEditFormTemplateContainer(object dataItem, int visibleIndex, object keyValue) : base(dataItem, visibleIndex, keyValue) { }
    }

    public class ASPxGridViewCustomCallbackEventArgs : EventArgs
    {
        public ASPxGridViewCustomCallbackEventArgs(string parameters) { Parameters = parameters; }
        public string Parameters { get; private set; }
    }

    public class ASPxGridViewClientJSPropertiesEventArgs : CustomJSPropertiesEventArgs
    {
        public ASPxGridViewClientJSPropertiesEventArgs(Dictionary<string, object> properties) : base(properties) { }
    }

    public class ASPxGridViewSummaryDisplayTextEventArgs : EventArgs
    {
        public object Value { get; set; }
        public string Text { get; set; }
    }

    public class ASPxGridViewTableDataCellEventArgs : EventArgs
    {
        /// <summary>
        /// In this stub these arguments carry only the column, the raw value and the cell, whereas
        /// the DevExpress event arguments also give the row's VisibleIndex, KeyValue and a GetValue
        /// method for other fields of the row.
        /// </summary>
        public GridViewDataColumn DataColumn { get; set; }
        public object CellValue { get; set; }
        public TableCell Cell { get; set; }
    }

    public class ASPxGridViewEditFormEventArgs : EventArgs { }

    public delegate void ASPxGridViewCustomCallbackEventHandler(object sender, ASPxGridViewCustomCallbackEventArgs e);
    public delegate void ASPxGridViewClientJSPropertiesEventHandler(object sender, ASPxGridViewClientJSPropertiesEventArgs e);
    public delegate void ASPxGridViewSummaryDisplayTextEventHandler(object sender, ASPxGridViewSummaryDisplayTextEventArgs e);
    public delegate void ASPxGridViewTableDataCellEventHandler(object sender, ASPxGridViewTableDataCellEventArgs e);
    public delegate void ASPxGridViewEditFormEventHandler(object sender, ASPxGridViewEditFormEventArgs e);

    // A <table> of the DataSource/DataSourceID rows: header, optional filter row, the rows (with detail rows and the
    // edit form), and a footer of the total summaries. Rows are selected again on every request (DataBind, or before
    // drawing when DataSourceID is set); the client's commands arrive as callbacks "DXCMD:...".
    [ParseChildren(true), PersistChildren(false)]
    public class ASPxGridView : ASPxWebControl, INamingContainer
    {
        ASPxGridViewSettings settings = new ASPxGridViewSettings();
        ASPxGridViewDetailSettings settingsDetail = new ASPxGridViewDetailSettings();
        GridViewColumnCollection columns = new GridViewColumnCollection();
        ASPxSummaryItemCollection totalSummary = new ASPxSummaryItemCollection();
        GridViewTemplates templates = new GridViewTemplates();
        List<object> rows = new List<object>();
        List<object> keys = new List<object>();
        Dictionary<string, Control> rowControls = new Dictionary<string, Control>();
        GridViewEditFormTemplateContainer editForm;
        string editError;
        bool bound, rebind;

        public ASPxGridView() : base(HtmlTextWriterTag.Table) { }
        public object DataSource { get; set; }
        public string DataSourceID { get; set; }
        public string KeyFieldName { get; set; }
        [PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ASPxGridViewSettings Settings { get { return settings; } }
        [PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ASPxGridViewDetailSettings SettingsDetail { get { return settingsDetail; } }
        [PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public GridViewColumnCollection Columns { get { return columns; } }
        [PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ASPxSummaryItemCollection TotalSummary { get { return totalSummary; } }
        [PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public GridViewTemplates Templates { get { return templates; } }
        // "[Field] like '%x%'", "[Field] = 'x'", "Contains([Field], 'x')", joined by "and"; empty: no filter.
        public string FilterExpression
        {
            get { return (string)ViewState["FilterExpression"] ?? ""; }
            set { if (value != FilterExpression) rebind = true; ViewState["FilterExpression"] = value; }
        }
        bool EditingNew { get { return (bool?)ViewState["EditNew"] ?? false; } }
        object EditingKey { get { return ViewState["EditKey"]; } }
        bool Editing { get { return EditingNew || EditingKey != null; } }

        // The key of the master row whose detail row holds this grid.
        public object GetMasterRowKeyValue()
        {
            for (Control c = Parent; c != null; c = c.Parent)
                if (c is GridViewDetailRowTemplateContainer) return ((GridViewDetailRowTemplateContainer)c).KeyValue;
            return null;
        }
        public Control FindEditFormTemplateControl(string id)
        {
            EnsureChildControls();
            return editForm == null ? null : FindDeep(editForm, id);
        }
        public void CancelEdit()
        {
            ViewState.Remove("EditNew");
            ViewState.Remove("EditKey");
            if (editForm != null) Controls.Remove(editForm);
            editForm = null;
            editError = null;
            rebind = true;
        }

        public event ASPxGridViewCustomCallbackEventHandler CustomCallback;
        public new event ASPxGridViewClientJSPropertiesEventHandler CustomJSProperties;
        public event ASPxGridViewSummaryDisplayTextEventHandler SummaryDisplayText;
        public event ASPxGridViewTableDataCellEventHandler HtmlDataCellPrepared;
        public event ASPxGridViewEditFormEventHandler HtmlEditFormCreated;
        // Raised before the grid selects its rows (a detail grid reads GetMasterRowKeyValue() here).
        public event EventHandler DataSelect;
        public event DevExpress.Web.Data.ASPxDataInsertingEventHandler RowInserting;
        public event DevExpress.Web.Data.ASPxDataUpdatingEventHandler RowUpdating;
        public event DevExpress.Web.Data.ASPxDataValidationEventHandler RowValidating;

        protected override void OnCustomJSProperties(CustomJSPropertiesEventArgs e)
        {
            if (CustomJSProperties != null) CustomJSProperties(this, new ASPxGridViewClientJSPropertiesEventArgs(e.Properties));
        }

        public override void DataBind()
        {
            OnDataBinding(EventArgs.Empty);
            if (DataSelect != null) DataSelect(this, EventArgs.Empty);
            IEnumerable data = SelectData(DataSourceID, DataSource);
            foreach (Control c in rowControls.Values) Controls.Remove(c);
            rowControls.Clear();
            rows.Clear();
            keys.Clear();
            List<string[]> filter = ParseFilter(FilterExpression);
            foreach (object item in data)
                if (filter.All(f => Matches(FilterText(item, f[0]), f))) rows.Add(item);
            for (int i = 0; i < rows.Count; i++)
            {
                object key = string.IsNullOrEmpty(KeyFieldName) ? i : Field(rows[i], KeyFieldName);
                keys.Add(key);
                for (int j = 0; j < columns.Count; j++)
                {
                    GridViewDataColumn col = columns[j] as GridViewDataColumn;
                    if (col != null && col.DataItemTemplate != null)
                        AddRowControl("r" + i + "c" + j, col.DataItemTemplate, new GridViewDataItemTemplateContainer(rows[i], i, key));
                }
                if (settingsDetail.ShowDetailRow && templates.DetailRow != null)
                    AddRowControl("r" + i + "d", templates.DetailRow, new GridViewDetailRowTemplateContainer(rows[i], i, key));
            }
            ViewState["Keys"] = keys.Select(k => k is DBNull ? null : k).ToArray();
            bound = true;
            rebind = false;
        }

        void AddRowControl(string id, ITemplate template, GridViewBaseTemplateContainer container)
        {
            container.ID = id;
            container.EnableViewState = false;
            template.InstantiateIn(container);
            Controls.Add(container);
            rowControls[id] = container;
            container.DataBind();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (Page == null || !Page.IsPostBack || !settings.ShowFilterRow) return;
            // The filter row's boxes: any change makes the FilterExpression anew.
            List<string[]> now = ParseFilter(FilterExpression), next = new List<string[]>();
            bool changed = false;
            for (int j = 0; j < columns.Count; j++)
            {
                GridViewDataColumn col = columns[j] as GridViewDataColumn;
                string posted = col == null ? null : Page.Request.Form[UniqueID + "$F" + j];
                if (posted == null) continue;
                posted = posted.Trim();
                if (posted != FilterValue(now, col.FieldName)) changed = true;
                if (posted.Length > 0) next.Add(new[] { col.FieldName, "like", "%" + posted + "%" });
            }
            if (changed)
                FilterExpression = string.Join(" and ", next.Select(f => "[" + f[0] + "] like '" + f[2].Replace("'", "''") + "'").ToArray());
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            bool canSelect = !string.IsNullOrEmpty(DataSourceID) || DataSource != null;
            if ((!bound && !string.IsNullOrEmpty(DataSourceID)) || (rebind && canSelect)) DataBind();
        }

        protected override void RaiseCallback(string argument)
        {
            if (!argument.StartsWith("DXCMD:"))
            {
                if (CustomCallback != null) CustomCallback(this, new ASPxGridViewCustomCallbackEventArgs(argument));
                return;
            }
            string command = argument.Substring(6);
            if (command == "AddNewRow") OpenEditForm(true, null);
            else if (command.StartsWith("StartEditRow:"))
            {
                object[] shown = (object[])ViewState["Keys"];
                int i;
                if (shown != null && int.TryParse(command.Substring(13), out i) && i >= 0 && i < shown.Length) OpenEditForm(false, shown[i] ?? DBNull.Value);
            }
            else if (command == "UpdateEdit") UpdateEdit();
            else if (command == "CancelEdit") CancelEdit();
            else rebind = true;
        }

        // The edit form: the EditForm template, bound to the row being edited (not bound for a new row).
        void OpenEditForm(bool isNew, object key)
        {
            CancelEdit();
            ViewState["EditNew"] = isNew;
            if (!isNew) ViewState["EditKey"] = key;
            object item = null;
            if (!isNew)
                foreach (object row in SelectData(DataSourceID, DataSource))
                    if (Equals(KeyOf(row, -1), key)) { item = row; break; }
            CreateEditForm(item);
            if (item != null) editForm.DataBind();
        }

        object KeyOf(object row, int index)
        {
            object k = string.IsNullOrEmpty(KeyFieldName) ? index : Field(row, KeyFieldName);
            return k ?? DBNull.Value;
        }

        void CreateEditForm(object item)
        {
            if (templates.EditForm == null) return;
            object[] shown = (object[])ViewState["Keys"];
            int index = shown == null ? -1 : Array.IndexOf(shown, EditingKey);
            editForm = new GridViewEditFormTemplateContainer(item, EditingNew ? -1 : index, EditingKey) { ID = "ef" };
            templates.EditForm.InstantiateIn(editForm);
            Controls.AddAt(0, editForm);
            if (HtmlEditFormCreated != null) HtmlEditFormCreated(this, new ASPxGridViewEditFormEventArgs());
        }

        protected override void CreateChildControls()
        {
            if (Editing && editForm == null) CreateEditForm(null);
        }
        protected override void LoadViewState(object savedState)
        {
            object[] s = (object[])savedState;
            base.LoadViewState(s[0]);
            settings.ShowFilterRow = (bool)s[1];
            if (Editing && editForm == null) CreateEditForm(null);
        }
        protected override object SaveViewState()
        {
            return new object[] { base.SaveViewState(), settings.ShowFilterRow };
        }

        // Inserts or updates through the grid's data source: NewValues are the edit form's Bind() fields, then for every
        // parameter of the Insert/UpdateCommand not among them, the value of the form's control whose ID is its name.
        void UpdateEdit()
        {
            EnsureChildControls();
            if (editForm == null) return;
            bool isNew = EditingNew;
            OrderedDictionary values = new OrderedDictionary();
            IBindableTemplate bindable = templates.EditForm as IBindableTemplate;
            if (bindable != null)
                foreach (DictionaryEntry d in bindable.ExtractValues(editForm)) values[d.Key] = d.Value;
            SqlDataSource sql = string.IsNullOrEmpty(DataSourceID) ? null : FindDataSource(DataSourceID) as SqlDataSource;
            if (sql != null)
            {
                List<string> names = new List<string>();
                foreach (Parameter p in isNew ? sql.InsertParameters : sql.UpdateParameters) names.Add(p.Name);
                foreach (Match m in Regex.Matches((isNew ? sql.InsertCommand : sql.UpdateCommand) ?? "", @"@(\w+)")) names.Add(m.Groups[1].Value);
                foreach (string name in names.Select(n => n.TrimStart('@')).Distinct(StringComparer.OrdinalIgnoreCase))
                {
                    if (values.Keys.Cast<string>().Any(k => string.Equals(k, name, StringComparison.OrdinalIgnoreCase))) continue;
                    Control c = FindDeep(editForm, name);
                    object v;
                    if (c != null && ControlValue(c, out v)) values[name] = v;
                }
            }
            DevExpress.Web.Data.ASPxDataValidationEventArgs check = new DevExpress.Web.Data.ASPxDataValidationEventArgs { IsNewRow = isNew };
            if (RowValidating != null) RowValidating(this, check);
            if (!string.IsNullOrEmpty(check.RowError)) { editError = check.RowError; return; }
            try
            {
                DataSourceView view = string.IsNullOrEmpty(DataSourceID) ? null : FindDataSource(DataSourceID).GetView("");
                if (isNew)
                {
                    DevExpress.Web.Data.ASPxDataInsertingEventArgs e = new DevExpress.Web.Data.ASPxDataInsertingEventArgs();
                    foreach (DictionaryEntry d in values) e.NewValues[d.Key] = d.Value;
                    if (RowInserting != null) RowInserting(this, e);
                    if (e.Cancel) return;
                    if (view != null) view.Insert(e.NewValues, delegate(int n, Exception x) { return false; });
                }
                else
                {
                    DevExpress.Web.Data.ASPxDataUpdatingEventArgs e = new DevExpress.Web.Data.ASPxDataUpdatingEventArgs();
                    e.Keys[string.IsNullOrEmpty(KeyFieldName) ? "Key" : KeyFieldName] = EditingKey;
                    foreach (DictionaryEntry d in values) e.NewValues[d.Key] = d.Value;
                    if (RowUpdating != null) RowUpdating(this, e);
                    if (e.Cancel) return;
                    if (view != null) view.Update(e.Keys, e.NewValues, null, delegate(int n, Exception x) { return false; });
                }
            }
            catch (Exception x)
            {
                editError = (x.InnerException ?? x).Message;
                return;
            }
            CancelEdit();
        }

        static Control FindDeep(Control root, string id)
        {
            Control found = root.FindControl(id);
            if (found != null) return found;
            foreach (Control c in root.Controls)
                if ((found = FindDeep(c, id)) != null) return found;
            return null;
        }

        static bool ControlValue(Control c, out object value)
        {
            value = null;
            if (c is ASPxTextBox) value = ((ASPxTextBox)c).Text;
            else if (c is ASPxDateEdit) value = ((ASPxDateEdit)c).Value;
            else if (c is ASPxComboBox) value = ((ASPxComboBox)c).Value;
            else if (c is ListControl) value = ((ListControl)c).SelectedValue;
            else if (c is ICheckBoxControl) value = ((ICheckBoxControl)c).Checked;
            else if (c is HiddenField) value = ((HiddenField)c).Value;
            else if (c is ITextControl) value = ((ITextControl)c).Text;
            else return false;
            return true;
        }

        static List<string[]> ParseFilter(string expression)
        {
            List<string[]> result = new List<string[]>();
            // Only "like", "=", "<>" and Contains conditions joined by "and" are understood, and
            // any part that does not match is dropped without error; DevExpress parses full
            // criteria expressions, including "or", comparisons such as ">" and nested groups.
            Regex part = new Regex(@"^\s*(?:contains\(\s*\[?(?<f>[^\],]+?)\]?\s*,\s*'(?<v>(?:[^']|'')*)'\s*\)|\[?(?<f>[^\]\s=<>]+)\]?\s*(?<op>like|=|<>)\s*(?:'(?<v>(?:[^']|'')*)'|(?<v>[^\s']+)))\s*$", RegexOptions.IgnoreCase);
            foreach (string s in Regex.Split(expression ?? "", @"\s+and\s+", RegexOptions.IgnoreCase))
            {
                Match m = part.Match(s);
                if (!m.Success) continue;
                string v = m.Groups["v"].Value.Replace("''", "'");
                string op = m.Groups["op"].Success ? m.Groups["op"].Value.ToLowerInvariant() : "like";
                result.Add(new[] { m.Groups["f"].Value, op, m.Groups["op"].Success ? v : "%" + v + "%" });
            }
            return result;
        }

        static string FilterValue(List<string[]> filter, string field)
        {
            string[] f = filter.FirstOrDefault(c => string.Equals(c[0], field, StringComparison.OrdinalIgnoreCase));
            return f == null ? "" : f[2].Trim('%');
        }

        // A field's text as its column shows it (the value's own text for a field without a column).
        string FilterText(object item, string field)
        {
            object value = Field(item, field);
            GridViewDataColumn col = columns.OfType<GridViewDataColumn>().FirstOrDefault(c => string.Equals(c.FieldName, field, StringComparison.OrdinalIgnoreCase));
            return (col == null ? Convert.ToString(value) : col.Format(value)) ?? "";
        }

        static bool Matches(string v, string[] f)
        {
            if (f[1] == "=") return string.Equals(v.Trim(), f[2], StringComparison.OrdinalIgnoreCase);
            if (f[1] == "<>") return !string.Equals(v.Trim(), f[2], StringComparison.OrdinalIgnoreCase);
            string p = f[2];
            bool start = p.StartsWith("%"), end = p.EndsWith("%");
            string core = p.Trim('%');
            if (start && end) return v.IndexOf(core, StringComparison.OrdinalIgnoreCase) >= 0;
            if (end) return v.StartsWith(core, StringComparison.OrdinalIgnoreCase);
            if (start) return v.EndsWith(core, StringComparison.OrdinalIgnoreCase);
            return string.Equals(v, core, StringComparison.OrdinalIgnoreCase);
        }

        protected override string ClientKind { get { return "grid"; } }

        List<GridViewColumn> VisibleColumns()
        {
            return columns.Where(c => c.Visible && (c.VisibleIndex >= 0 || c.VisibleIndex == int.MinValue))
                .Select((c, i) => new { c, i }).OrderBy(x => x.c.VisibleIndex == int.MinValue ? x.i : x.c.VisibleIndex).ThenBy(x => x.i)
                .Select(x => x.c).ToList();
        }

        protected override void RenderMarkup(HtmlTextWriter w)
        {
            List<GridViewColumn> cols = VisibleColumns();
            bool detail = settingsDetail.ShowDetailRow && templates.DetailRow != null;
            // The detail rows the user opened ("|key|key|"), kept open across post-backs.
            string expanded = (Page != null && Page.IsPostBack ? Page.Request.Form[UniqueID + "$X"] : null) ?? "|";
            if (detail) w.Write("<input type=\"hidden\" id=\"{0}_X\" name=\"{1}$X\" value=\"{2}\" />", ClientID, UniqueID, HttpUtility.HtmlAttributeEncode(expanded));
            int span = Math.Max(1, cols.Count + (detail ? 1 : 0));
            AddAttributesToRender(w);
            w.AddAttribute(HtmlTextWriterAttribute.Border, "1");
            w.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "3");
            w.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0");
            w.AddStyleAttribute("border-collapse", "collapse");
            w.RenderBeginTag(HtmlTextWriterTag.Table);

            w.AddAttribute(HtmlTextWriterAttribute.Class, "dxgvHeader");
            w.RenderBeginTag(HtmlTextWriterTag.Tr);
            if (detail) { w.RenderBeginTag(HtmlTextWriterTag.Th); w.RenderEndTag(); }
            foreach (GridViewColumn c in cols)
            {
                w.RenderBeginTag(HtmlTextWriterTag.Th);
                GridViewDataColumn dc = c as GridViewDataColumn;
                w.WriteEncodedText(c.Caption ?? (dc == null ? "" : dc.FieldName) ?? "");
                w.RenderEndTag();
            }
            w.RenderEndTag();

            if (settings.ShowFilterRow)
            {
                List<string[]> filter = ParseFilter(FilterExpression);
                w.AddAttribute(HtmlTextWriterAttribute.Class, "dxgvFilterRow");
                w.RenderBeginTag(HtmlTextWriterTag.Tr);
                if (detail) { w.RenderBeginTag(HtmlTextWriterTag.Td); w.RenderEndTag(); }
                foreach (GridViewColumn c in cols)
                {
                    w.RenderBeginTag(HtmlTextWriterTag.Td);
                    GridViewDataColumn dc = c as GridViewDataColumn;
                    if (dc != null && !string.IsNullOrEmpty(dc.FieldName))
                        w.Write("<input type=\"text\" style=\"width:95%\" name=\"{0}\" value=\"{1}\" onchange=\"dx.filter('{2}')\" />",
                            UniqueID + "$F" + columns.IndexOf(c), HttpUtility.HtmlAttributeEncode(FilterValue(filter, dc.FieldName)), UniqueID);
                    w.RenderEndTag();
                }
                w.RenderEndTag();
            }

            if (Editing && (EditingNew || !keys.Any(k => Equals(k ?? DBNull.Value, EditingKey)))) RenderEditForm(w, span);
            for (int i = 0; i < rows.Count; i++)
            {
                if (!EditingNew && EditingKey != null && Equals(keys[i] ?? DBNull.Value, EditingKey)) { RenderEditForm(w, span); continue; }
                w.AddAttribute(HtmlTextWriterAttribute.Class, "dxgvDataRow");
                w.AddAttribute(HtmlTextWriterAttribute.Id, ClientID + "_R" + i);
                w.RenderBeginTag(HtmlTextWriterTag.Tr);
                string key = "|" + Convert.ToString(keys[i], CultureInfo.InvariantCulture) + "|";
                bool open = detail && expanded.Contains(key);
                if (detail)
                    w.Write("<td><a href=\"#\" onclick=\"return dx.toggle(this, '{0}_D{1}', '{0}_X', '{2}')\">{3}</a></td>",
                        ClientID, i, HttpUtility.JavaScriptStringEncode(key), open ? "&minus;" : "+");
                foreach (GridViewColumn c in cols) RenderCell(w, c, i);
                w.RenderEndTag();
                if (detail)
                {
                    w.Write("<tr id=\"{0}\" class=\"dxgvDetailRow\"{1}><td colspan=\"{2}\">", ClientID + "_D" + i, open ? "" : " style=\"display:none\"", span);
                    rowControls["r" + i + "d"].RenderControl(w);
                    w.Write("</td></tr>");
                }
            }
            if (rows.Count == 0) w.Write("<tr class=\"dxgvEmptyDataRow\"><td colspan=\"{0}\">No data to display</td></tr>", span);

            if (totalSummary.Count > 0)
            {
                w.AddAttribute(HtmlTextWriterAttribute.Class, "dxgvFooter");
                w.RenderBeginTag(HtmlTextWriterTag.Tr);
                if (detail) { w.RenderBeginTag(HtmlTextWriterTag.Td); w.RenderEndTag(); }
                foreach (GridViewColumn c in cols)
                {
                    w.RenderBeginTag(HtmlTextWriterTag.Td);
                    GridViewDataColumn dc = c as GridViewDataColumn;
                    bool first = true;
                    foreach (ASPxSummaryItem s in totalSummary)
                    {
                        if (dc == null || !string.Equals(s.FieldName, dc.FieldName, StringComparison.OrdinalIgnoreCase)) continue;
                        if (!first) w.Write("<br />");
                        w.WriteEncodedText(SummaryText(s));
                        first = false;
                    }
                    w.RenderEndTag();
                }
                w.RenderEndTag();
            }
            w.RenderEndTag();
        }

        void RenderCell(HtmlTextWriter w, GridViewColumn c, int i)
        {
            GridViewDataColumn dc = c as GridViewDataColumn;
            TableCell cell = new TableCell();
            object value = dc == null ? null : Field(rows[i], dc.FieldName);
            cell.Text = dc == null ? "" : HttpUtility.HtmlEncode(dc.Format(value));
            if (dc != null && HtmlDataCellPrepared != null)
                HtmlDataCellPrepared(this, new ASPxGridViewTableDataCellEventArgs { DataColumn = dc, CellValue = value, Cell = cell });
            Control template;
            if (rowControls.TryGetValue("r" + i + "c" + columns.IndexOf(c), out template))
            {
                cell.RenderBeginTag(w);
                template.RenderControl(w);
                cell.RenderEndTag(w);
            }
            else cell.RenderControl(w);
        }

        void RenderEditForm(HtmlTextWriter w, int span)
        {
            if (editForm == null) return;
            w.Write("<tr class=\"dxgvEditFormRow\"><td colspan=\"{0}\">", span);
            editForm.RenderControl(w);
            if (!string.IsNullOrEmpty(editError))
                w.Write("<div class=\"dxgvEditFormError\" style=\"color:red\">{0}</div>", HttpUtility.HtmlEncode(editError));
            w.Write("</td></tr>");
        }

        string SummaryText(ASPxSummaryItem s)
        {
            List<object> values = rows.Select(r => Field(r, s.FieldName)).Where(v => v != null && !(v is DBNull) && Convert.ToString(v) != "").ToList();
            List<decimal> numbers = new List<decimal>();
            foreach (object v in values)
            {
                decimal d;
                if (v is IConvertible && !(v is string) && !(v is DateTime)) numbers.Add(Convert.ToDecimal(v));
                else if (decimal.TryParse(Convert.ToString(v), NumberStyles.Any, CultureInfo.InvariantCulture, out d)) numbers.Add(d);
            }
            // The total is always a sum of the field's numeric values, whatever SummaryType says,
            // since Sum is the only type this stub knows.
            ASPxGridViewSummaryDisplayTextEventArgs e = new ASPxGridViewSummaryDisplayTextEventArgs { Value = numbers.Sum() };
            e.Text = string.Format(CultureInfo.CurrentCulture, "Sum={0}", e.Value);
            if (SummaryDisplayText != null) SummaryDisplayText(this, e);
            return e.Text ?? "";
        }
    }
}

namespace DevExpress.Web.ASPxGridView.Export
{
    /// <summary>
    /// This exporter is an empty control in the stub; the DevExpress exporter writes the grid's
    /// data to files and responses in formats such as PDF and XLS.
    /// </summary>
    public class ASPxGridViewExporter : Control { }
}

namespace DevExpress.Web.Data
{
    public class ASPxDataInsertingEventArgs : System.ComponentModel.CancelEventArgs
    {
        public System.Collections.Specialized.OrderedDictionary NewValues { get; private set; }
        public ASPxDataInsertingEventArgs() { NewValues = new System.Collections.Specialized.OrderedDictionary(); }
    }
    public class ASPxDataUpdatingEventArgs : ASPxDataInsertingEventArgs
    {
        /// <summary>
        /// These updating arguments carry no OldValues, and the grid passes null old values to the
        /// data source view's Update, while the DevExpress updating arguments also expose the row's
        /// old values.
        /// </summary>
        public System.Collections.Specialized.OrderedDictionary Keys { get; private set; }
        public ASPxDataUpdatingEventArgs() { Keys = new System.Collections.Specialized.OrderedDictionary(); }
    }
    /// <summary>
    /// This stub's validation arguments hold only IsNewRow and a single RowError string; the
    /// DevExpress arguments also carry the row's Keys, NewValues and OldValues and a per-column
    /// Errors collection, so handlers here cannot read the entered values from them.
    /// </summary>
    public class ASPxDataValidationEventArgs : EventArgs
    {
        public bool IsNewRow { get; set; }
        public string RowError { get; set; }
    }
    public delegate void ASPxDataInsertingEventHandler(object sender, ASPxDataInsertingEventArgs e);
    public delegate void ASPxDataUpdatingEventHandler(object sender, ASPxDataUpdatingEventArgs e);
    public delegate void ASPxDataValidationEventHandler(object sender, ASPxDataValidationEventArgs e);
}
