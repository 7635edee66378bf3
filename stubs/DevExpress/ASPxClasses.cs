// Stand-in for DevExpress.Web.ASPxClasses: the base of the stand-in controls, their client object, callbacks and client-side events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Text;
using System.Web;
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

    // The client-side event handlers of a control: each is JavaScript, a function(s, e) or a function's name.
    public class ClientSideEvents
    {
        internal readonly Dictionary<string, string> Handlers = new Dictionary<string, string>();
        string Get(string name) { string v; return Handlers.TryGetValue(name, out v) ? v : ""; }
        void Set(string name, string value) { Handlers[name] = value; }
        /// <summary>
        /// Only these three events exist here; DevExpress editors also expose client events such as
        /// Init, GotFocus and LostFocus.
        /// </summary>
        public string EndCallback { get { return Get("EndCallback"); } set { Set("EndCallback", value); } }
        public string SelectedIndexChanged { get { return Get("SelectedIndexChanged"); } set { Set("SelectedIndexChanged", value); } }
        public string Click { get { return Get("Click"); } set { Set("Click", value); } }
    }

    // Every stand-in control: a WebControl that draws plain HTML followed by a script making its client object
    // window[ClientInstanceName] (see ClientScript.js). The client's PerformCallback(arg) posts the form back with
    // __EVENTTARGET = UniqueID and __EVENTARGUMENT = arg (further callbacks of the same moment in __DXCALLBACKS).
    public class ASPxWebControl : WebControl, IPostBackDataHandler, IPostBackEventHandler
    {
        Dictionary<string, object> jsProperties = new Dictionary<string, object>();
        ClientSideEvents clientSideEvents = new ClientSideEvents();
        bool callbackRaised;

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
        public bool ClientVisible
        {
            get { return (bool?)ViewState["ClientVisible"] ?? true; }
            set { ViewState["ClientVisible"] = value; }
        }
        public Dictionary<string, object> JSProperties { get { return jsProperties; } }
        [PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ClientSideEvents ClientSideEvents { get { return clientSideEvents; } }
        public event CustomJSPropertiesEventHandler CustomJSProperties;

        protected virtual void OnCustomJSProperties(CustomJSPropertiesEventArgs e)
        {
            if (CustomJSProperties != null) CustomJSProperties(this, e);
        }

        // The client's kind in ClientScript.js and the client state it starts with.
        protected virtual string ClientKind { get { return "control"; } }
        protected virtual void AddClientState(Dictionary<string, object> state) { }
        // Raised for PerformCallback(arg) (and the controls' own commands); sets up EndCallback on the client.
        protected virtual void RaiseCallback(string argument) { }

        protected bool Disabled { get { return !IsEnabled || !ClientEnabled; } }

        void IPostBackEventHandler.RaisePostBackEvent(string eventArgument) { RaisePostBackEvent(eventArgument); }
        protected virtual void RaisePostBackEvent(string eventArgument)
        {
            // A callback here is a full post-back that runs the whole page life cycle and
            // re-renders the page, unlike DevExpress, where PerformCallback sends an out-of-band
            // request that updates only the control.
            callbackRaised = true;
            RaiseCallback(eventArgument ?? "");
        }

        bool IPostBackDataHandler.LoadPostData(string postDataKey, System.Collections.Specialized.NameValueCollection postCollection)
        {
            return LoadPostData(postCollection[postDataKey], postCollection);
        }
        void IPostBackDataHandler.RaisePostDataChangedEvent() { RaisePostDataChangedEvent(); }
        protected virtual bool LoadPostData(string posted, System.Collections.Specialized.NameValueCollection postCollection) { return false; }
        protected virtual void RaisePostDataChangedEvent() { }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (Page == null || !Page.IsPostBack) return;
            string more = Page.Request.Form["__DXCALLBACKS"];
            if (string.IsNullOrEmpty(more)) return;
            string[] args = HttpUtility.ParseQueryString(more).GetValues(UniqueID);
            if (args != null) Page.LoadComplete += delegate { foreach (string a in args) RaisePostBackEvent(a); };
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (Page == null) return;
            Page.ClientScript.GetPostBackEventReference(this, "");
            if (!Page.ClientScript.IsClientScriptBlockRegistered(typeof(ASPxWebControl), "dx"))
            {
                using (Stream s = typeof(ASPxWebControl).Assembly.GetManifestResourceStream("ClientScript.js"))
                using (StreamReader r = new StreamReader(s))
                    Page.ClientScript.RegisterClientScriptBlock(typeof(ASPxWebControl), "dx", r.ReadToEnd(), true);
            }
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            if (!ClientVisible) writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "none");
            if (IsEnabled && !ClientEnabled) writer.AddAttribute(HtmlTextWriterAttribute.Disabled, "disabled");
        }

        protected override void Render(HtmlTextWriter writer)
        {
            RenderMarkup(writer);
            RenderClientObject(writer);
        }
        protected virtual void RenderMarkup(HtmlTextWriter writer) { base.Render(writer); }

        // Writes <script>dx.init(state, properties, handlers)</script> right after the control's markup.
        protected void RenderClientObject(HtmlTextWriter writer)
        {
            Dictionary<string, object> props = new Dictionary<string, object>(jsProperties);
            OnCustomJSProperties(new CustomJSPropertiesEventArgs(props));
            Dictionary<string, object> state = new Dictionary<string, object>();
            state["kind"] = ClientKind;
            state["name"] = ClientInstanceName.Length > 0 ? ClientInstanceName : ClientID;
            state["id"] = ClientID;
            state["uid"] = UniqueID;
            state["enabled"] = !Disabled;
            state["endCallback"] = callbackRaised;
            AddClientState(state);
            StringBuilder ev = new StringBuilder("{");
            foreach (KeyValuePair<string, string> h in clientSideEvents.Handlers)
            {
                if (string.IsNullOrEmpty(h.Value)) continue;
                if (ev.Length > 1) ev.Append(',');
                ev.Append(Js(h.Key)).Append(":function(s,e){return (").Append(h.Value).Append(")(s,e);}");
            }
            ev.Append('}');
            // The client object is whatever dx.init in ClientScript.js builds, not DevExpress's
            // client classes, so script on the pages can call only the methods that file defines.
            writer.Write("<script type=\"text/javascript\">dx.init(" + Js(state) + "," + Js(props) + "," + ev + ");</script>");
        }

        // A value written as JavaScript: strings, numbers, booleans, dates, lists and dictionaries.
        internal static string Js(object value)
        {
            if (value == null || value is DBNull) return "null";
            if (value is bool) return (bool)value ? "true" : "false";
            if (value is int || value is long || value is short || value is byte || value is decimal || value is double || value is float)
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            if (value is IDictionary)
            {
                StringBuilder sb = new StringBuilder("{");
                foreach (DictionaryEntry d in (IDictionary)value)
                {
                    if (sb.Length > 1) sb.Append(',');
                    sb.Append(Js(Convert.ToString(d.Key))).Append(':').Append(Js(d.Value));
                }
                return sb.Append('}').ToString();
            }
            if (value is IEnumerable && !(value is string))
            {
                StringBuilder sb = new StringBuilder("[");
                foreach (object o in (IEnumerable)value) { if (sb.Length > 1) sb.Append(','); sb.Append(Js(o)); }
                return sb.Append(']').ToString();
            }
            string s = value is DateTime ? ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture);
            StringBuilder q = new StringBuilder("\"");
            foreach (char c in s)
            {
                if (c == '"' || c == '\\') q.Append('\\').Append(c);
                else if (c < ' ' || c == '<' || c == '>' || c == '&' || c == '\u2028' || c == '\u2029') q.AppendFormat("\\u{0:x4}", (int)c);
                else q.Append(c);
            }
            return q.Append('"').ToString();
        }

        // The IDataSource named by a DataSourceID, looked up through the naming containers as data-bound controls do.
        internal IDataSource FindDataSource(string id)
        {
            for (Control c = NamingContainer; c != null; c = c.NamingContainer)
            {
                IDataSource ds = c.FindControl(id) as IDataSource;
                if (ds != null) return ds;
            }
            throw new HttpException("The data source '" + id + "' of '" + ID + "' was not found.");
        }

        // The rows of a DataSourceID or of a DataSource object (DataTable, DataSet, DataView, any list).
        internal IEnumerable SelectData(string dataSourceID, object dataSource)
        {
            if (!string.IsNullOrEmpty(dataSourceID))
            {
                IEnumerable result = null;
                IDataSource source = FindDataSource(dataSourceID);
                // ASP.NET selects no rows for an empty SelectCommand (Mono's SqlDataSource throws).
                if (source is SqlDataSource && string.IsNullOrEmpty(((SqlDataSource)source).SelectCommand)) return new object[0];
                source.GetView("").Select(DataSourceSelectArguments.Empty, delegate(IEnumerable d) { result = d; });
                return result ?? new object[0];
            }
            if (dataSource is System.Data.DataSet) dataSource = ((System.Data.DataSet)dataSource).Tables[0];
            if (dataSource is IListSource) return ((IListSource)dataSource).GetList();
            return dataSource as IEnumerable ?? new object[0];
        }

        internal static object Field(object item, string field)
        {
            if (item == null || string.IsNullOrEmpty(field)) return null;
            try { return DataBinder.GetPropertyValue(item, field); }
            catch (HttpException) { return null; }
        }
    }
}
