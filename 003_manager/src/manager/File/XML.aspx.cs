/*
 * Builds xml.xml on every page load: a nested directory tree with icon attributes, taken from the
 * file_mulu table. initXML writes the top-level directories, and getXMLData recurses depth-first
 * to nest each directory's children under it. The other private methods load the file named by the
 * "treexml" app setting into the shared xmlDoc field. They then add, change or remove person
 * elements under a user root and write the result to user.xml.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data;
using QUATENEX.DBUtility;
using System.Xml;
public partial class Manager_File_XML : System.Web.UI.Page
{
    /// <summary>
    /// Set by LoadXml. AddElement, UpdateElement, deleteNode and showIt use it only after calling
    /// LoadXml.
    /// </summary>
    XmlDocument xmlDoc;
    protected void Page_Load(object sender, EventArgs e)
    {
        // Runs on postbacks too, so xml.xml is rewritten on every request.
        initXML("0");
    }
    #region 创建XML
    /// <summary>
    /// Appends one item element to xe for each child of fid, then recurses with that child's id, so
    /// the nesting follows the fid links. It stops at directories with no children and relies on
    /// the fid links forming a tree.
    /// </summary>
    public void getXMLData(string fid, XmlElement xe, XmlDocument xml)
    {
        DataSet ds = DbHelperSQL.Query("select * from file_mulu where fid=" + fid);
        if (ds.Tables[0].Rows.Count > 0)
        {
            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                XmlElement node = xml.CreateElement("item");
                node.SetAttribute("id", ds.Tables[0].Rows[i]["id"].ToString());       //目录ID
                node.SetAttribute("text", ds.Tables[0].Rows[i]["name"].ToString());   //目录名称
                node.SetAttribute("im0", "book_titel.gif");
                node.SetAttribute("im1", "book.gif");
                node.SetAttribute("im2", "book_titel.gif");

                xe.AppendChild(node);
                getXMLData(ds.Tables[0].Rows[i]["id"].ToString(), node, xml);
            }
        }
    }

    public void initXML(string fid)
    {
  
        // With no top-level rows the method ends before saving, and an existing xml.xml is left as
        // it is.
        DataSet ds = DbHelperSQL.Query("select * from file_mulu where fid=" + fid);
        if (ds.Tables[0].Rows.Count > 0)
        {
            XmlDocument xml = new XmlDocument();

            XmlDeclaration xd = xml.CreateXmlDeclaration("1.0", "gb2312", null);
            xml.AppendChild(xd);
            XmlElement objRoot = xml.CreateElement("tree");
            objRoot.SetAttribute("id", "0");
            xml.AppendChild(objRoot);
            // Returns the tree element appended just above; top-level items are added to it.
            XmlNode root = xml.SelectSingleNode("tree");

            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                XmlElement node = xml.CreateElement("item");
                node.SetAttribute("id", ds.Tables[0].Rows[i]["id"].ToString());       //目录ID
                node.SetAttribute("text", ds.Tables[0].Rows[i]["name"].ToString());   //目录名称
                // Top-level items differ from nested ones: they carry open, call and select
                // attributes and use other icons.
                node.SetAttribute("open", "1");
                node.SetAttribute("im0", "tombs.gif");
                node.SetAttribute("im1", "tombs.gif");
                node.SetAttribute("im2", "iconSafe.gif");
                node.SetAttribute("call", "1");
                node.SetAttribute("select", "1");
                root.AppendChild(node);
                getXMLData(ds.Tables[0].Rows[i]["id"].ToString(), node, xml);
            }
            // Server.MapPath resolves xml.xml against this page's folder.
            xml.Save(Server.MapPath("xml.xml"));
        }
    }

    /// <summary>
    /// Writes a fixed tree to the same xml.xml: one top item with an empty child "1-1". It replaces
    /// whatever initXML saved.
    /// </summary>
    private void createXML()
    {
        XmlDocument xml = new XmlDocument();

        XmlDeclaration xd = xml.CreateXmlDeclaration("1.0", "gb2312", null);
        xml.AppendChild(xd);
        XmlElement objRoot = xml.CreateElement("tree");
        objRoot.SetAttribute("id", "0");
        xml.AppendChild(objRoot);
        XmlNode root = xml.SelectSingleNode("tree");

        XmlElement node = xml.CreateElement("item");
        node.SetAttribute("id", "1");
        node.SetAttribute("text", "所有目录");
        node.SetAttribute("open", "1");
        node.SetAttribute("im0", "tombs.gif");
        node.SetAttribute("im1", "tombs.gif");
        node.SetAttribute("im2", "iconSafe.gif");
        node.SetAttribute("call", "1");
        node.SetAttribute("select", "1");

        root.AppendChild(node);

        XmlElement node3 = xml.CreateElement("item");
        node3.SetAttribute("id", "1-1");

        node.AppendChild(node3);
        xml.Save(Server.MapPath("xml.xml"));

    }

    #endregion

    #region XML修改
    private void LoadXml()
    {
        // ToString throws a NullReferenceException when the treexml setting is missing.
        string path = Server.MapPath(ConfigurationManager.AppSettings["treexml"].ToString());
        xmlDoc = new XmlDocument();
        xmlDoc.Load(path);
    }

    private void AddElement()
    {
        //1、加载xml文档  2、创建元素节点  3、将元素添加到父节点下 4、将修改好的xml保存
        LoadXml();
        // SelectSingleNode returns null when the loaded document has no user root, and the
        // AppendChild below then throws.
        XmlNode xmlNode = xmlDoc.SelectSingleNode("user");

        //创建一个元素节点，元素名为person
        XmlElement person = xmlDoc.CreateElement("person");

        //给该元素添加属性
        person.SetAttribute("name", "风云");
        person.SetAttribute("sex", "女");
        person.SetAttribute("age", "25");

        //创建person下面的两个子节点
        XmlElement pass = xmlDoc.CreateElement("pass");
        pass.InnerText = "123";     //子节点值

        XmlElement address = xmlDoc.CreateElement("Address");
        address.InnerText = "昆明";

        //将子节点添加到person节点下
        person.AppendChild(pass);
        person.AppendChild(address);

        //将创建的person节点添加的到父节点user的下面
        xmlNode.AppendChild(person);

        // The document is read from the configured path but saved to user.xml beside this page.
        // These are the same file only when the setting names it.
        xmlDoc.Save(Server.MapPath("user.xml"));
    }

    private void UpdateElement()
    {
        LoadXml();
        //获取user下面的所有person节点
        XmlNodeList list = xmlDoc.SelectSingleNode("user").ChildNodes;
        foreach (XmlNode node in list)
        {
            // Each child is cast to XmlElement, so a comment or any other non-element child under
            // user throws InvalidCastException.
            XmlElement person = (XmlElement)node;
            if (person.GetAttribute("name") == "风云")   //根据属性值找到要修改的节点
            {
                person.SetAttribute("name", "发明");
                XmlNodeList nodelist = person.ChildNodes;
                foreach (XmlNode grandNode in nodelist)
                {
                    XmlElement pass = (XmlElement)grandNode;
                    if (pass.Name == "pass")
                    {
                        pass.InnerText = "66666";    //修改元素值
                        break;
                    }
                }
                // Only the first person with a matching name is changed, and only its first pass
                // child.
                break;
            }
        }
        xmlDoc.Save(Server.MapPath("user.xml"));
    }
    
    private void deleteNode()
    {
        LoadXml();
        XmlNodeList list = xmlDoc.SelectSingleNode("user").ChildNodes;
        foreach (XmlNode node in list)
        {
            XmlElement person = (XmlElement)node;
            if (person.GetAttribute("name") == "发明")    //删除name属性值为发明的节点
            {
                person.ParentNode.RemoveChild(person);
                // The break also ends the loop right after RemoveChild, which changes the live
                // ChildNodes list being walked.
                break;
            }
        }
        xmlDoc.Save(Server.MapPath("user.xml"));
    }
    #endregion
    #region 显示结果
    private void showIt()
    {
        LoadXml();
        XmlNode root = xmlDoc.SelectSingleNode("user");
        XmlNodeList list = root.ChildNodes;
        foreach (XmlNode node in list)
        {
            XmlElement person = (XmlElement)node;
        }
    }
    #endregion
}
