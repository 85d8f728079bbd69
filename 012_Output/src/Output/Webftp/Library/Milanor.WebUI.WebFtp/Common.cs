/*
 * Carries out the WebFtp file operations on the server's disk and on the response. Downloads are
 * streamed as attachments. Folders and files are deleted, moved or created, and uploads are saved
 * under a mapped virtual folder. Renames and uploads both pass the target name through
 * CheckExtension, which rejects an extension found in the caller's deny list or in the fixed
 * script list. PathInFolder resolves a name against a folder and refuses results outside it, while
 * the other methods use the paths they are given as they are.
 */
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
			// UrlPathEncode percent-encodes the name, so spaces and non-ASCII characters can
			// travel in the header.
			response.AddHeader("Content-Disposition", "attachment; filename=" + HttpUtility.UrlPathEncode(name));
			response.WriteFile(path);
			// End aborts the rest of the request, so no page markup is appended to the file and
			// caller code after Download does not run.
			response.End();
		}

		public static void RemoveFolder(string path)
		{
			// Recursive delete: without true, a folder that is not empty would throw.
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

		public static void RenameFile(string oldPath, string newPath, string[] denyFilterArray)
		{
			// Only the new name is checked, so an existing file of a banned type can still be
			// renamed to an allowed one.
			CheckExtension(Path.GetFileName(newPath), denyFilterArray);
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
			CheckExtension(name, denyFilterArray);

			if (attachTimeStamp)
				name = Path.GetFileNameWithoutExtension(name) + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + Path.GetExtension(name);

			file.PostedFile.SaveAs(Path.Combine(HttpContext.Current.Server.MapPath(virtualFolder), name));
		}

		/// <summary>
		/// 服务器会当作程序执行的文件类型（web.config 会改变所在目录的配置），不论禁止列表如何都不允许
		/// </summary>
		private static readonly string[] ScriptExtensions = { "aspx", "ashx", "asmx", "svc", "config" };

		/// <summary>
		/// 后缀名在禁止列表中（或是服务器端程序）的文件不允许上传或改名得到
		/// </summary>
		private static void CheckExtension(string name, string[] denyFilterArray)
		{
			// Trailing dots and spaces are trimmed first, so "a.ASPX. " yields "aspx". Deny-list
			// entries must be lowercase and have no dot to match.
			string extension = Path.GetExtension(name.TrimEnd('.', ' ')).TrimStart('.').ToLower();
			if (((IList)denyFilterArray).Contains(extension) || ((IList)ScriptExtensions).Contains(extension))
				throw new Exception("不允许该类型的文件: " + name);
		}

		/// <summary>
		/// 文件夹 folder 下名为 name 的一项的路径；name 指向 folder 之外时不允许
		/// </summary>
		public static string PathInFolder(string folder, string name)
		{
			// The root ends in exactly one separator, so for folder C:\ftp the sibling C:\ftp2\x
			// fails the prefix test.
			string root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
			string path = Path.GetFullPath(Path.Combine(root, name));
			// Names such as "..\x" resolve outside and are refused. Names such as "" or "sub\.."
			// resolve to the folder itself and are refused by the length check.
			if (!path.StartsWith(root) || path.Length == root.Length)
				throw new Exception("不允许的名称: " + name);
			return path;
		}
	}
}
