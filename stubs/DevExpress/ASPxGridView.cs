// Stand-in for DevExpress.Web.ASPxGridView and DevExpress.Web.Data: a data grid drawn as a plain HTML table.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Web.ASPxClasses;

namespace DevExpress.Web.ASPxGridView
{
    public class ASPxGridViewSettings
    {
        public bool ShowFilterRow { get; set; }
    }

    public class GridViewDataColumn
    {
        public string FieldName { get; set; }
        public string Caption { get; set; }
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

    public class ASPxGridView : ASPxWebControl
    {
        ASPxGridViewSettings settings = new ASPxGridViewSettings();
        public ASPxGridView() : base(HtmlTextWriterTag.Table) { }
        public object DataSource { get; set; }
        public string DataSourceID { get; set; }
        public string KeyFieldName { get; set; }
        public ASPxGridViewSettings Settings { get { return settings; } }
        public string FilterExpression
        {
            get { return (string)ViewState["FilterExpression"] ?? ""; }
            set { ViewState["FilterExpression"] = value; }
        }
        public object GetMasterRowKeyValue() { return null; }
        public Control FindEditFormTemplateControl(string id) { return null; }
        public event ASPxGridViewCustomCallbackEventHandler CustomCallback;
        public new event ASPxGridViewClientJSPropertiesEventHandler CustomJSProperties;
        public event ASPxGridViewSummaryDisplayTextEventHandler SummaryDisplayText;
        public event ASPxGridViewTableDataCellEventHandler HtmlDataCellPrepared;
        public event ASPxGridViewEditFormEventHandler HtmlEditFormCreated;
        public event EventHandler DataSelect;
        public event DevExpress.Web.Data.ASPxDataInsertingEventHandler RowInserting;
        public event DevExpress.Web.Data.ASPxDataUpdatingEventHandler RowUpdating;
        public event DevExpress.Web.Data.ASPxDataValidationEventHandler RowValidating;
    }
}

namespace DevExpress.Web.ASPxGridView.Export
{
    public class ASPxGridViewExporter : Control
    {
        public string GridViewID { get; set; }
    }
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
        public System.Collections.Specialized.OrderedDictionary Keys { get; private set; }
        public ASPxDataUpdatingEventArgs() { Keys = new System.Collections.Specialized.OrderedDictionary(); }
    }
    public class ASPxDataValidationEventArgs : EventArgs
    {
        public bool IsNewRow { get; set; }
        public string RowError { get; set; }
    }
    public delegate void ASPxDataInsertingEventHandler(object sender, ASPxDataInsertingEventArgs e);
    public delegate void ASPxDataUpdatingEventHandler(object sender, ASPxDataUpdatingEventArgs e);
    public delegate void ASPxDataValidationEventHandler(object sender, ASPxDataValidationEventArgs e);
}
