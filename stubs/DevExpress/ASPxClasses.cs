// Stand-in for DevExpress.Web.ASPxClasses: the base of the stand-in controls, their callback and client-property events.
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace DevExpress.Web.ASPxClasses
{
    public delegate void CallbackEventHandlerBase(object source, CallbackEventArgsBase e);
    public delegate void CustomJSPropertiesEventHandler(object sender, CustomJSPropertiesEventArgs e);

    public class CallbackEventArgsBase : EventArgs
    {
        public CallbackEventArgsBase(string parameter) { Parameter = parameter; }
        public string Parameter { get; private set; }
    }

    public class CustomJSPropertiesEventArgs : EventArgs
    {
        public CustomJSPropertiesEventArgs(Dictionary<string, object> properties) { Properties = properties; }
        public Dictionary<string, object> Properties { get; private set; }
    }

    public class ASPxWebControl : WebControl
    {
        Dictionary<string, object> jsProperties = new Dictionary<string, object>();

        public ASPxWebControl() : base(HtmlTextWriterTag.Div) { }
        public ASPxWebControl(HtmlTextWriterTag tag) : base(tag) { }

        public string ClientInstanceName
        {
            get { return (string)ViewState["ClientInstanceName"] ?? ""; }
            set { ViewState["ClientInstanceName"] = value; }
        }
        public bool ClientEnabled
        {
            get { return (bool?)ViewState["ClientEnabled"] ?? true; }
            set { ViewState["ClientEnabled"] = value; }
        }
        public Dictionary<string, object> JSProperties { get { return jsProperties; } }
        public event CustomJSPropertiesEventHandler CustomJSProperties;

        protected virtual void OnCustomJSProperties(CustomJSPropertiesEventArgs e)
        {
            if (CustomJSProperties != null) CustomJSProperties(this, e);
        }
    }
}
