/*
 * Shows one stored file, chosen by the fid query value, and lets the visitor download it.
 * Page_Load passes the id to showInfo, which loads the record through the business layer, fills
 * the labels and the back link, and uses checkType to decide which of the mp3play, preview and
 * filesidebar panels is visible. The chosen branch also fills one of the public source fields. The
 * download handler loads the record again from fid, so both paths need fid to parse as an integer.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using QUATENEX.BLL;
using System.IO;
using LTP.Common;

public partial class File : System.Web.UI.Page
{
    /// <summary>
    /// Each of these starts empty and stays empty unless showInfo sets it for the matching file
    /// kind; playImgSrc also stays empty when the record has no big image.
    /// </summary>
    public string mp3Src = "";
    public string playSrc = "";
    public string playImgSrc = "";
    public string imgSrc = "";

    protected void Page_Load(object sender, EventArgs e)
    {
        if (Request.QueryString["fid"] == null)   //没有文件ID：回首页
        {
            // Redirect ends the response by default, so the lines below run only when fid is
            // present.
            Response.Redirect("~/005_Zhuanti/src/SeltaroFileShare/Default.aspx");
        }
        string fid = Request.QueryString["fid"].ToString();
        showInfo(fid);
    }
    protected void showInfo(string id)
    {
        QUATENEX.Model.ZhuanTi_File model = new ZhuanTi_File().GetModel(int.Parse(id));
        imgFileType.Src = "images/admin/file/" + model.Type_Img;
        lblFileName.Text = model.FileName;
        lblFileNum.Text = model.DaXiao_WenZi;
        lblAddTime.Text = model.AddTime.ToString();
        backzt.HRef = "zhuanti.aspx?ztid=" + model.ZhuanTi_ID;
        // checkType reduces the stored type name to one of four words, and each case shows only
        // the panel it uses.
        string typeBind = checkType(model.Type_Name);
        switch (typeBind)
        {
            case "mp3":
                {
                    mp3play.Visible = true;
                    // Substring(1) drops the first character of the stored path before it is
                    // exposed.
                    mp3Src = model.FILE_Src.Substring(1);
                    preview.Visible = false;
                    filesidebar.Visible = false;
                    break;
                }
            case "play":
                {
                    mp3play.Visible = false;
                    preview.Visible = true;
                    filesidebar.Visible = false;
                    if (model.BigImgSrc != "")
                    {
                        playImgSrc = model.BigImgSrc.Substring(1);
                    }                    
                    playSrc = model.FLV_Src;
                    break;
                }
            case "img":
                {
                    mp3play.Visible = false;
                    preview.Visible = false;
                    filesidebar.Visible = true;
                    imgSrc = model.BigImgSrc.Substring(1);
                    break;
                }
            case "other":
                {
                    mp3play.Visible = false;
                    preview.Visible = false;
                    filesidebar.Visible = false;
                    break;
                }
        }
    }
    protected string checkType(string type)
    {
        string returnStr = "";
        string[] PLAY_TYPE_LIST = { "asf", "avi", "mpg", "3gp", "mov", "wmv","rm","rmvb" };
        string[] IMG_TYPE_LIST = { "gif", "jpg", "bmp", "png" };
        // Matching is exact and case-sensitive, and the play list is checked before the image
        // list: "avi" gives play and "png" gives img, while "MP3" or "txt" fall through to other.
        if (type == "mp3")
        {
            returnStr = "mp3";
        }
        else
        {
            foreach (string p in PLAY_TYPE_LIST)
            {
                if (p == type)
                {
                    returnStr = "play";
                    break;
                }
            }
            if (returnStr == "")
            {
                foreach (string s in IMG_TYPE_LIST)
                {
                    if (s == type)
                    {
                        returnStr = "img";
                        break;
                    }
                }
            }
            if (returnStr == "")
            {
                returnStr = "other";
            }
        }
        return returnStr;
    }
    protected void imgDownFile_Click(object sender, ImageClickEventArgs e)
    {
        // A postback is a new request, so the record is looked up again from fid.
        string fid = Request.QueryString["fid"].ToString();
        QUATENEX.Model.ZhuanTi_File model = new ZhuanTi_File().GetModel(int.Parse(fid));
        // PBClass.urlconvertorlocal turns the stored path into a local one, which is checked on
        // disk; a missing file shows a message instead of starting a download.
        string path = PBClass.urlconvertorlocal(model.FILE_Src);
        FileInfo fi = new FileInfo(path);
        if (fi.Exists)
        {
            PBClass.FileDownload(path);
        }
        else
        {
            MessageBox.Show(this.Page, "抱歉，文件未找到!");
        }
    }
}
