// Stand-in for the DevExpress container controls: callback panel, popup and page control draw their content.
using System;
using System.Web.UI;
using DevExpress.Web.ASPxClasses;

namespace DevExpress.Web.ASPxCallbackPanel
{
    public class ASPxCallbackPanel : ASPxWebControl
    {
        public event CallbackEventHandlerBase Callback;
    }
}

namespace DevExpress.Web.ASPxPopupControl
{
    public class ASPxPopupControl : ASPxWebControl { }
    public class PopupControlContentControl : Control { }
}

namespace DevExpress.Web.ASPxTabControl
{
    public class ASPxPageControl : ASPxWebControl { }
}

namespace DevExpress.Web
{
    public class ASPxLoadingPanel : ASPxWebControl { }
}
