// Stand-in for the DevExpress container controls: callback panel, popup and page control draw their content.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;
using DevExpress.Web.ASPxClasses;

namespace DevExpress.Web.ASPxClasses
{
    // Content declared in a container's collection; its controls are the page's own (the containers are not naming containers).
    public class ContentControl : Control { }

    // The content controls of a collection become their owner's children as they are added.
    public class ContentControlCollection<T> : Collection<T> where T : Control
    {
        Control owner;
        internal Control Owner
        {
            get { return owner; }
            set { owner = value; if (owner != null) foreach (T c in this) Attach(c); }
        }
        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            if (owner != null) Attach(item);
        }
        void Attach(T c) { if (c.Parent != owner) owner.Controls.Add(c); }
    }
}

namespace DevExpress.Web.ASPxPanel
{
    public class PanelContent : ContentControl { }
    public class PanelCollection : ContentControlCollection<PanelContent> { }
}

namespace DevExpress.Web.ASPxCallbackPanel
{
    // <div> of its PanelCollection's content; PerformCallback(arg) raises Callback.
    public class ASPxCallbackPanel : ASPxWebControl
    {
        DevExpress.Web.ASPxPanel.PanelCollection panels = new DevExpress.Web.ASPxPanel.PanelCollection();
        public ASPxCallbackPanel() { panels.Owner = this; }
        [PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DevExpress.Web.ASPxPanel.PanelCollection PanelCollection { get { return panels; } }
        public event CallbackEventHandlerBase Callback;
        protected override string ClientKind { get { return "panel"; } }
        /// <summary>
        /// Only raises Callback with the argument. In DevExpress a callback panel also renders its
        /// content again and sends it back to the client, and this method does not do that.
        /// </summary>
        protected override void RaiseCallback(string argument)
        {
            if (Callback != null) Callback(this, new CallbackEventArgsBase(argument));
        }
    }
}

namespace DevExpress.Web.ASPxPopupControl
{
    // A floating <div> with a header: hidden until the client's Show() (or ShowOnPageLoad); Hide() or its x closes it.
    public class ASPxPopupControl : ASPxWebControl
    {
        ContentControlCollection<PopupControlContentControl> content = new ContentControlCollection<PopupControlContentControl>();
        public ASPxPopupControl() { content.Owner = this; }
        [PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ContentControlCollection<PopupControlContentControl> ContentCollection { get { return content; } }
        public string HeaderText
        {
            get { return (string)ViewState["HeaderText"] ?? ""; }
            set { ViewState["HeaderText"] = value; }
        }
        public bool ShowOnPageLoad
        {
            get { return (bool?)ViewState["ShowOnPageLoad"] ?? false; }
            set { ViewState["ShowOnPageLoad"] = value; }
        }
        protected override string ClientKind { get { return "popup"; } }
        protected override void RenderMarkup(HtmlTextWriter w)
        {
            AddAttributesToRender(w);
            if (ClientVisible && !ShowOnPageLoad) w.AddStyleAttribute(HtmlTextWriterStyle.Display, "none");
            // The popup is always placed at one spot in the viewport: 10% from the top and centred
            // horizontally. The DevExpress control places itself by settings such as
            // PopupHorizontalAlign and PopupVerticalAlign.
            w.AddStyleAttribute("position", "fixed");
            w.AddStyleAttribute("top", "10%");
            w.AddStyleAttribute("left", "50%");
            w.AddStyleAttribute("transform", "translateX(-50%)");
            w.AddStyleAttribute("z-index", "1000");
            w.AddStyleAttribute("background", "#fff");
            w.AddStyleAttribute("border", "1px solid #888");
            w.AddStyleAttribute("box-shadow", "0 4px 16px rgba(0,0,0,.3)");
            w.RenderBeginTag(HtmlTextWriterTag.Div);
            string name = ClientInstanceName.Length > 0 ? ClientInstanceName : ClientID;
            w.Write("<div style=\"background:#dde;padding:4px 8px;font-weight:bold\"><span id=\"{0}_H\">{1}</span>"
                + "<a href=\"#\" style=\"float:right;text-decoration:none\" onclick=\"window['{2}'].Hide();return false;\">&times;</a></div><div style=\"padding:8px\">",
                ClientID, HttpUtility.HtmlEncode(HeaderText), name);
            RenderChildren(w);
            w.Write("</div>");
            w.RenderEndTag();
        }
    }
    public class PopupControlContentControl : ContentControl { }
}

namespace DevExpress.Web.ASPxTabControl
{
    public class TabPage
    {
        ContentControlCollection<ContentControl> content = new ContentControlCollection<ContentControl>();
        public string Text { get; set; }
        public string Name { get; set; }
        [PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ContentControlCollection<ContentControl> ContentCollection { get { return content; } }
    }

    public class TabPageCollection : Collection<TabPage>
    {
        internal Control Owner;
        protected override void InsertItem(int index, TabPage item)
        {
            base.InsertItem(index, item);
            item.ContentCollection.Owner = Owner;
        }
    }

    // Tabs over the content of each TabPage; the active tab (ActiveTabIndex) is posted back in a hidden field.
    public class ASPxPageControl : ASPxWebControl
    {
        TabPageCollection pages = new TabPageCollection();
        public ASPxPageControl() { pages.Owner = this; }
        [PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public TabPageCollection TabPages { get { return pages; } }
        public int ActiveTabIndex
        {
            get { return (int?)ViewState["ActiveTabIndex"] ?? 0; }
            set { ViewState["ActiveTabIndex"] = value; }
        }
        protected override string ClientKind { get { return "pages"; } }
        protected override void AddClientState(Dictionary<string, object> state) { state["tabs"] = pages.Count; }
        protected override bool LoadPostData(string posted, NameValueCollection all)
        {
            int i;
            if (posted != null && int.TryParse(posted, out i)) ActiveTabIndex = i;
            return false;
        }
        protected override void RenderMarkup(HtmlTextWriter w)
        {
            AddAttributesToRender(w);
            w.RenderBeginTag(HtmlTextWriterTag.Div);
            string name = ClientInstanceName.Length > 0 ? ClientInstanceName : ClientID;
            w.Write("<input type=\"hidden\" id=\"{0}_T\" name=\"{1}\" value=\"{2}\" /><div style=\"border-bottom:1px solid #888;margin-bottom:6px\">", ClientID, UniqueID, ActiveTabIndex);
            for (int k = 0; k < pages.Count; k++)
                w.Write("<a id=\"{0}_A{1}\" href=\"#\" style=\"display:inline-block;padding:3px 10px;font-weight:{2}\" onclick=\"window['{3}'].SetActiveTabIndex({1});return false;\">{4}</a>",
                    ClientID, k, k == ActiveTabIndex ? "bold" : "normal", name, HttpUtility.HtmlEncode(pages[k].Text ?? pages[k].Name ?? ""));
            w.Write("</div>");
            for (int k = 0; k < pages.Count; k++)
            {
                w.Write("<div id=\"{0}_C{1}\"{2}>", ClientID, k, k == ActiveTabIndex ? "" : " style=\"display:none\"");
                foreach (ContentControl c in pages[k].ContentCollection) c.RenderControl(w);
                w.Write("</div>");
            }
            w.RenderEndTag();
        }
    }
}

namespace DevExpress.Web
{
    // The namespace that a page's using names; no view draws this control.
    public class ASPxLoadingPanel : ASPxWebControl { }
}
