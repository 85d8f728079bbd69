using System;
using System.Collections;
using System.IO;
using System.Web;
using System.Web.UI.HtmlControls;

namespace Milanor.WebUI
{
	/// <summary>
	/// WebFtp 的文件操作
	/// </summary>
	public class Common
	{
		/// <summary>
		/// 把文件作为附件发送给浏览器
		/// </summary>
		public static void Download(string name, string path)
		{
			HttpResponse response = HttpContext.Current.Response;
			response.Clear();
			response.ContentType = "application/octet-stream";
			response.AddHeader("Content-Disposition", "attachment; filename=" + HttpUtility.UrlPathEncode(name));
			response.WriteFile(path);
			response.End();
		}

		public static void RemoveFolder(string path)
		{
			Directory.Delete(path, true);
		}

		public static void RemoveFile(string path)
		{
			File.Delete(path);
		}

		public static void RenameFolder(string oldPath, string newPath)
		{
			Directory.Move(oldPath, newPath);
		}

		public static void RenameFile(string oldPath, string newPath)
		{
			File.Move(oldPath, newPath);
		}

		public static void CreateFolder(string path)
		{
			Directory.CreateDirectory(path);
		}

		/// <summary>
		/// 把上传的文件保存到虚拟目录下；后缀名在禁止列表中的文件不允许上传
		/// </summary>
		public static void UploadFile(HtmlInputFile file, string virtualFolder, bool attachTimeStamp, string[] denyFilterArray)
		{
			if (file.PostedFile == null || file.PostedFile.FileName == "")
				throw new Exception("请选择要上传的文件");

			string name = Path.GetFileName(file.PostedFile.FileName.Replace('\\', '/'));
			string extension = Path.GetExtension(name).TrimStart('.').ToLower();
			if (((IList)denyFilterArray).Contains(extension))
				throw new Exception("不允许上传该类型的文件: " + name);

			if (attachTimeStamp)
				name = Path.GetFileNameWithoutExtension(name) + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + Path.GetExtension(name);

			file.PostedFile.SaveAs(Path.Combine(HttpContext.Current.Server.MapPath(virtualFolder), name));
		}
	}
}
