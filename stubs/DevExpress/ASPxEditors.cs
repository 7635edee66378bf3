// Stand-in for DevExpress.Web.ASPxEditors: text, mask, date editors, combo box and button as plain System.Web controls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Web.ASPxClasses;

namespace DevExpress.Web.ASPxEditors
{
    public class MaskSettings
    {
        public string Mask { get; set; }
    }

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
        public MaskSettings MaskSettings { get { return maskSettings; } }
    }

    public class ASPxDateEdit : ASPxWebControl
    {
        public ASPxDateEdit() : base(HtmlTextWriterTag.Input) { }
        public object Value
        {
            get { return ViewState["Value"]; }
            set { ViewState["Value"] = value is string ? (object)DateTime.Parse((string)value) : value; }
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
    }

    public class ListEditItem
    {
        object value;
        public ListEditItem() { }
        public ListEditItem(string text, object value) { Text = text; Value = value; }
        public string Text { get; set; }
        // Values are kept interned, as the literals of a compiled view are, so that the pages' == on them holds.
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

    public class ASPxComboBox : ASPxWebControl
    {
        ListEditItemCollection items = new ListEditItemCollection();
        public ASPxComboBox() : base(HtmlTextWriterTag.Select) { }
        public ListEditItemCollection Items { get { return items; } }
        public object DataSource { get; set; }
        public string DataSourceID { get; set; }
        public string TextField { get; set; }
        public string ValueField { get; set; }
        public string ValueType { get; set; }
        public bool AutoPostBack { get; set; }
        public int SelectedIndex
        {
            get { return (int?)ViewState["SelectedIndex"] ?? -1; }
            set { ViewState["SelectedIndex"] = value; }
        }
        public ListEditItem SelectedItem
        {
            get { return SelectedIndex >= 0 && SelectedIndex < items.Count ? items[SelectedIndex] : null; }
            set { SelectedIndex = items.IndexOf(value); }
        }
        public object Value
        {
            get { return SelectedItem == null ? null : SelectedItem.Value; }
            set { SelectedIndex = items.IndexOfValue(value); }
        }
        public string Text
        {
            get { return SelectedItem == null ? "" : SelectedItem.Text; }
            set { SelectedIndex = items.IndexOf(items.FindByText(value)); }
        }
        public event CallbackEventHandlerBase Callback;
        public event EventHandler SelectedIndexChanged;
    }

    public class ASPxButton : ASPxWebControl
    {
        public ASPxButton() : base(HtmlTextWriterTag.Input) { }
        public string Text
        {
            get { return (string)ViewState["Text"] ?? ""; }
            set { ViewState["Text"] = value; }
        }
        public bool AutoPostBack { get; set; }
        public event EventHandler Click;
    }
}
