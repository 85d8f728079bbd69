// Stand-in for the AspNetPager control (namespace Wuqi.Webdiyer): written from the project's calls only.
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Wuqi.Webdiyer
{
    public class PageChangingEventArgs : EventArgs
    {
        public PageChangingEventArgs(int newPageIndex) { NewPageIndex = newPageIndex; }
        public int NewPageIndex { get; private set; }
    }

    public delegate void PageChangingEventHandler(object src, PageChangingEventArgs e);

    /// <summary>分页控件：首页 上一页 页码 下一页 尾页，点击后回发</summary>
    public class AspNetPager : WebControl, IPostBackEventHandler
    {
        public event PageChangingEventHandler PageChanging;
        public event EventHandler PageChanged;

        public AspNetPager() : base(HtmlTextWriterTag.Div) { }

        /// <summary>当前页（从 1 开始）</summary>
        public int CurrentPageIndex
        {
            get { object o = ViewState["CurrentPageIndex"]; return o == null ? 1 : (int)o; }
            set { ViewState["CurrentPageIndex"] = value; }
        }

        public int PageSize
        {
            get { object o = ViewState["PageSize"]; return o == null ? 10 : (int)o; }
            set { ViewState["PageSize"] = value; }
        }

        public int RecordCount
        {
            get { object o = ViewState["RecordCount"]; return o == null ? 0 : (int)o; }
            set { ViewState["RecordCount"] = value; }
        }

        public int PageCount
        {
            get { return PageSize <= 0 ? 1 : Math.Max(1, (RecordCount + PageSize - 1) / PageSize); }
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            int n;
            if (!int.TryParse(eventArgument, out n)) return;
            PageChangingEventArgs e = new PageChangingEventArgs(Math.Max(1, Math.Min(n, PageCount)));
            if (PageChanging != null) PageChanging(this, e);
            CurrentPageIndex = e.NewPageIndex;
            if (PageChanged != null) PageChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Link texts here are fixed Chinese words, and the output is bare a and span tags that
        /// post back through the page. AspNetPager takes its button texts from properties such as
        /// FirstPageText and can also page by URL.
        /// </summary>
        protected override void RenderContents(HtmlTextWriter writer)
        {
            int count = PageCount, cur = Math.Max(1, Math.Min(CurrentPageIndex, count));
            int first = Math.Max(1, Math.Min(cur - 4, count - 9)), last = Math.Min(count, first + 9);
            Link(writer, "首页", 1, cur > 1);
            Link(writer, "上一页", cur - 1, cur > 1);
            for (int i = first; i <= last; i++)
                Link(writer, i.ToString(), i, i != cur);
            Link(writer, "下一页", cur + 1, cur < count);
            Link(writer, "尾页", count, cur < count);
        }

        void Link(HtmlTextWriter writer, string text, int page, bool enabled)
        {
            if (enabled)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Href, Page.ClientScript.GetPostBackClientHyperlink(this, page.ToString()));
                writer.RenderBeginTag(HtmlTextWriterTag.A);
            }
            else
                writer.RenderBeginTag(HtmlTextWriterTag.Span);
            writer.Write(text);
            writer.RenderEndTag();
            writer.Write(" ");
        }
    }
}
