// Stand-in for DevExpress.Web.ASPxEditors: text, mask, date editors, combo box and button as plain System.Web controls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Web.ASPxClasses;

namespace DevExpress.Web.ASPxEditors
{
    // The text box shows its mask as data-mask but does not mask its input.
    public class MaskSettings
    {
        public string Mask { get; set; }
    }

    // A grid column's display format: "{0:N2}", or a format like "dd-MM-yyyy".
    public class TextBoxProperties
    {
        public string DisplayFormatString { get; set; }
    }
    public class DateEditProperties
    {
        public DateEditProperties() { DisplayFormatString = "d"; }
        public string DisplayFormatString { get; set; }
    }

    // <input type="text" name="UniqueID">.
    public class ASPxTextBox : ASPxWebControl
    {
        MaskSettings maskSettings = new MaskSettings();
        public ASPxTextBox() : base(HtmlTextWriterTag.Input) { }
        public string Text
        {
            get { return (string)ViewState["Text"] ?? ""; }
            set { ViewState["Text"] = value; }
        }
        public object Value
        {
            get { return Text.Length == 0 ? null : Text; }
            set { Text = value == null ? "" : Convert.ToString(value); }
        }
        [PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public MaskSettings MaskSettings { get { return maskSettings; } }

        protected override string ClientKind { get { return "edit"; } }
        protected override bool LoadPostData(string posted, NameValueCollection all)
        {
            if (posted != null && IsEnabled) Text = posted;
            return false;
        }
        // The mask is kept across post-backs and shown as data-mask (it is not applied).
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (maskSettings.Mask != null) ViewState["Mask"] = maskSettings.Mask;
            else maskSettings.Mask = (string)ViewState["Mask"];
        }
        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            writer.AddAttribute(HtmlTextWriterAttribute.Type, "text");
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            writer.AddAttribute(HtmlTextWriterAttribute.Value, Text);
            if (!string.IsNullOrEmpty(maskSettings.Mask)) writer.AddAttribute("data-mask", maskSettings.Mask);
        }
    }

    // <input type="text"> showing the date in EditFormatString (dd-MM-yyyy unless set) and reading it back.
    public class ASPxDateEdit : ASPxWebControl
    {
        public ASPxDateEdit() : base(HtmlTextWriterTag.Input) { }
        // A string is read as a date in EditFormatString, then dd-MM-yyyy, then the culture's form ("01-01-0100" is 1 Jan 100); "" is none.
        public object Value
        {
            get { return ViewState["Value"]; }
            set { ViewState["Value"] = value is string ? (object)ParseDate((string)value) : value is DBNull ? null : value; }
        }
        public DateTime Date
        {
            get { return Value == null ? DateTime.MinValue : (DateTime)Value; }
            set { Value = value; }
        }
        public string EditFormatString
        {
            get { return (string)ViewState["EditFormatString"] ?? "dd-MM-yyyy"; }
            set { ViewState["EditFormatString"] = value; }
        }
        /// <summary>
        /// MinDate and MaxDate are only stored: a typed or posted date outside them is still
        /// accepted, whereas DevExpress keeps the editor's date within them.
        /// </summary>
        public DateTime MinDate
        {
            get { return (DateTime?)ViewState["MinDate"] ?? DateTime.MinValue; }
            set { ViewState["MinDate"] = value; }
        }
        public DateTime MaxDate
        {
            get { return (DateTime?)ViewState["MaxDate"] ?? DateTime.MaxValue; }
            set { ViewState["MaxDate"] = value; }
        }
        string Shown { get { return Value == null ? "" : Convert.ToDateTime(Value).ToString(EditFormatString, CultureInfo.InvariantCulture); } }

        DateTime? ParseDate(string text)
        {
            DateTime d;
            text = text.Trim();
            if (text.Length == 0) return null;
            if (DateTime.TryParseExact(text, new[] { EditFormatString, "dd-MM-yyyy", "dd-MM-yyyy HH:mm" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out d)) return d;
            if (DateTime.TryParse(text, out d)) return d;
            return null;
        }

        protected override string ClientKind { get { return "date"; } }
        protected override void AddClientState(Dictionary<string, object> state) { state["format"] = EditFormatString; }
        protected override bool LoadPostData(string posted, NameValueCollection all)
        {
            if (posted == null || !IsEnabled) return false;
            if (posted.Trim().Length == 0) Value = null;
            else { DateTime? d = ParseDate(posted); if (d != null) Value = d; }
            return false;
        }
        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            writer.AddAttribute(HtmlTextWriterAttribute.Type, "text");
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            writer.AddAttribute(HtmlTextWriterAttribute.Value, Shown);
            writer.AddAttribute("placeholder", EditFormatString.ToLowerInvariant());
        }
    }

    public class ListEditItem
    {
        object value;
        public ListEditItem() { }
        public ListEditItem(string text, object value) { Text = text; Value = value; }
        public string Text { get; set; }
        // Values are kept interned, as the literals of a compiled view are, so that the pages' == on them holds.
        [TypeConverter(typeof(StringConverter))]
        public object Value
        {
            get { return value; }
            set { this.value = value is string ? string.Intern((string)value) : value; }
        }
        public override string ToString() { return Text; }
    }

    public class ListEditItemCollection : List<ListEditItem>
    {
        public ListEditItem Add(string text, object value)
        {
            ListEditItem item = new ListEditItem(text, value);
            Add(item);
            return item;
        }
        public ListEditItem Add(string text) { return Add(text, text); }
        public ListEditItem FindByValue(object value)
        {
            foreach (ListEditItem item in this)
                if (Equals(Convert.ToString(item.Value), Convert.ToString(value))) return item;
            return null;
        }
        public ListEditItem FindByText(string text) { return Find(i => i.Text == text); }
        public int IndexOfValue(object value) { return IndexOf(FindByValue(value)); }
    }

    public enum DropDownStyle { DropDownList, DropDown }

    // <select name="UniqueID"> of its Items (declared, added, or bound from DataSource/DataSourceID with TextField/ValueField).
    // Items and the selection live in ViewState; a Value or Text set before the items are bound is applied once they are.
    public class ASPxComboBox : ASPxWebControl
    {
        ListEditItemCollection items = new ListEditItemCollection();
        object pendingValue;
        string pendingText;
        bool bound;
        public ASPxComboBox() : base(HtmlTextWriterTag.Select) { }
        [PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ListEditItemCollection Items { get { return items; } }
        public object DataSource { get; set; }
        public string DataSourceID { get; set; }
        public string TextField { get; set; }
        public string ValueField { get; set; }
        public bool AutoPostBack
        {
            get { return (bool?)ViewState["AutoPostBack"] ?? false; }
            set { ViewState["AutoPostBack"] = value; }
        }
        // DropDown: a Text that is no item's text is kept as the value, drawn as an item of its own.
        public DropDownStyle DropDownStyle
        {
            get { return (DropDownStyle)((int?)ViewState["DropDownStyle"] ?? 0); }
            set { ViewState["DropDownStyle"] = (int)value; }
        }
        public int SelectedIndex
        {
            get { int i = (int?)ViewState["SelectedIndex"] ?? -1; return i < items.Count ? i : -1; }
            set { ViewState["SelectedIndex"] = value; pendingValue = null; pendingText = null; }
        }
        public ListEditItem SelectedItem
        {
            get { return SelectedIndex >= 0 && SelectedIndex < items.Count ? items[SelectedIndex] : null; }
            set { SelectedIndex = items.IndexOf(value); }
        }
        public object Value
        {
            get { return SelectedItem == null ? null : SelectedItem.Value; }
            set { SelectedIndex = items.IndexOfValue(value); if (SelectedIndex < 0 && value != null) pendingValue = value; }
        }
        public string Text
        {
            get { return SelectedItem == null ? "" : SelectedItem.Text; }
            set
            {
                SelectedIndex = items.IndexOf(items.FindByText(value));
                if (SelectedIndex >= 0 || string.IsNullOrEmpty(value)) return;
                if (DropDownStyle == DropDownStyle.DropDown) SelectedItem = items.Add(value, value);
                else pendingText = value;
            }
        }
        public event CallbackEventHandlerBase Callback;
        public event EventHandler SelectedIndexChanged;

        public override void DataBind()
        {
            OnDataBinding(EventArgs.Empty);
            if (string.IsNullOrEmpty(DataSourceID) && DataSource == null) return;
            object keepValue = pendingValue ?? (pendingText == null ? Value : null);
            string keepText = pendingText;
            items.Clear();
            foreach (object row in SelectData(DataSourceID, DataSource))
            {
                object v = string.IsNullOrEmpty(ValueField) ? Field(row, TextField) ?? row : Field(row, ValueField);
                object t = string.IsNullOrEmpty(TextField) ? v : Field(row, TextField);
                items.Add(Convert.ToString(t), v is DBNull ? null : v);
            }
            bound = true;
            ViewState["Bound"] = true;
            if (keepText != null) Text = keepText;
            else if (keepValue != null) Value = keepValue;
            else SelectedIndex = -1;
            pendingValue = null; pendingText = null;
        }

        protected override void OnPreRender(EventArgs e)
        {
            if (!bound && !string.IsNullOrEmpty(DataSourceID) && ViewState["Bound"] == null) DataBind();
            base.OnPreRender(e);
        }

        protected override object SaveViewState()
        {
            object[] state = new object[items.Count * 2];
            for (int i = 0; i < items.Count; i++) { state[2 * i] = items[i].Text; state[2 * i + 1] = items[i].Value; }
            return new Pair(base.SaveViewState(), state);
        }
        protected override void LoadViewState(object savedState)
        {
            Pair p = savedState as Pair;
            if (p == null) { base.LoadViewState(savedState); return; }
            base.LoadViewState(p.First);
            object[] state = (object[])p.Second;
            items.Clear();
            for (int i = 0; i < state.Length; i += 2) items.Add((string)state[i], state[i + 1]);
        }

        protected override string ClientKind { get { return "combo"; } }
        protected override void AddClientState(Dictionary<string, object> state)
        {
            state["index"] = SelectedIndex;
            state["autoPostBack"] = AutoPostBack;
        }
        protected override void RaiseCallback(string argument)
        {
            if (Callback != null) Callback(this, new CallbackEventArgsBase(argument));
        }
        // The posted value selects its item (the selected one first, for equal values); a value the client added becomes an item.
        protected override bool LoadPostData(string posted, NameValueCollection all)
        {
            if (posted == null || !IsEnabled) return false;
            int before = SelectedIndex;
            if (SelectedItem != null && Convert.ToString(SelectedItem.Value) == posted) return false;
            int i = items.IndexOfValue(posted);
            if (i < 0 && posted.Length > 0) { items.Add(posted, posted); i = items.Count - 1; }
            SelectedIndex = i;
            return i != before;
        }
        protected override void RaisePostDataChangedEvent()
        {
            if (SelectedIndexChanged != null) SelectedIndexChanged(this, EventArgs.Empty);
        }
        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
        }
        protected override void RenderContents(HtmlTextWriter writer)
        {
            // A native select is rendered, so the list has no typing, filtering or custom
            // drop-down of DevExpress's combo box; with DropDownStyle.DropDown, text the user
            // enters arrives only if the client script adds it as an option.
            for (int i = 0; i < items.Count; i++)
                writer.Write("<option value=\"{0}\"{1}>{2}</option>", System.Web.HttpUtility.HtmlAttributeEncode(Convert.ToString(items[i].Value, CultureInfo.InvariantCulture)),
                    i == SelectedIndex ? " selected=\"selected\"" : "", System.Web.HttpUtility.HtmlEncode(items[i].Text ?? ""));
        }
    }

    // <input type="submit" name="UniqueID" value="Text"> raising Click. A client Click handler may set e.processOnServer = false
    // to stay on the client; with AutoPostBack="false" the button posts only when it has a server Click and no client Click says no.
    public class ASPxButton : ASPxWebControl
    {
        public ASPxButton() : base(HtmlTextWriterTag.Input) { }
        public string Text
        {
            get { return (string)ViewState["Text"] ?? ""; }
            set { ViewState["Text"] = value; }
        }
        public bool AutoPostBack
        {
            get { return (bool?)ViewState["AutoPostBack"] ?? true; }
            set { ViewState["AutoPostBack"] = value; }
        }
        public event EventHandler Click;

        protected override string ClientKind { get { return "button"; } }
        protected override void AddClientState(Dictionary<string, object> state)
        {
            state["processOnServer"] = AutoPostBack || Click != null;
        }
        protected override bool LoadPostData(string posted, NameValueCollection all)
        {
            if (posted != null && IsEnabled) Page.RegisterRequiresRaiseEvent(this);
            return false;
        }
        /// <summary>
        /// The argument is ignored and no Callback exists for the button, so a PerformCallback
        /// aimed at it raises Click like an ordinary submit.
        /// </summary>
        protected override void RaisePostBackEvent(string eventArgument)
        {
            if (IsEnabled && Click != null) Click(this, EventArgs.Empty);
        }
        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            writer.AddAttribute(HtmlTextWriterAttribute.Type, "submit");
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            writer.AddAttribute(HtmlTextWriterAttribute.Value, Text);
            writer.AddAttribute(HtmlTextWriterAttribute.Onclick, "return dx.click('" + ClientID + "', event);");
        }
    }
}
