// Stand-in for AjaxPro.2 (namespace AjaxPro): written from the project's calls only.
// RegisterTypeForAjax 在页面中加入 <script src="/ajaxpro/<key>.ashx">；该脚本定义命名空间对象，每个 [AjaxMethod] 一个函数：
//   NS.method(arg1, ..., callback) -> callback({value, error})；不带 callback 时同步调用并返回 {value, error}。
// 调用：POST /ajaxpro/<key>.ashx，头 X-AjaxPro-Method: 方法名，正文为按参数名组成的 JSON 对象。
// 回答：{"value": ..., "error": null} 或 {"value": null, "error": {"Message": "..."}}。
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.SessionState;
using System.Web.UI;

namespace AjaxPro
{
    /// <summary>客户端对象名（默认为类型全名）</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class AjaxNamespaceAttribute : Attribute
    {
        public AjaxNamespaceAttribute(string name) { Name = name; }
        public string Name { get; private set; }
    }

    /// <summary>可由客户端脚本调用的方法</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class AjaxMethodAttribute : Attribute
    {
    }

    public class Utility
    {
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        /// <summary>登记类型，并在当前页面中加入其代理脚本</summary>
        public static void RegisterTypeForAjax(Type type)
        {
            string key = type.FullName + "," + type.Assembly.GetName().Name;
            lock (types) types[key] = type;
            Page page = HttpContext.Current.Handler as Page;
            if (page != null)
                page.ClientScript.RegisterClientScriptInclude(typeof(Utility), key, VirtualPathUtility.ToAbsolute("~/ajaxpro/" + key + ".ashx"));
        }

        internal static Type Find(string key)
        {
            Type t;
            lock (types) return types.TryGetValue(key, out t) ? t : null;
        }
    }

    public class AjaxHandlerFactory : IHttpHandlerFactory
    {
        public IHttpHandler GetHandler(HttpContext context, string requestType, string url, string pathTranslated)
        {
            return new AjaxHandler();
        }

        public void ReleaseHandler(IHttpHandler handler)
        {
        }
    }

    /// <summary>
    /// This stub always requests session state. In AjaxPro, a method gets session access only when
    /// its AjaxMethod attribute names a session requirement, and this stub's attribute takes no
    /// arguments.
    /// </summary>
    internal class AjaxHandler : IHttpHandler, IRequiresSessionState
    {
        public bool IsReusable { get { return false; } }

        static IEnumerable<MethodInfo> Methods(Type type)
        {
            return type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
                .Where(m => m.IsDefined(typeof(AjaxMethodAttribute), true));
        }

        public void ProcessRequest(HttpContext context)
        {
            string key = Path.GetFileNameWithoutExtension(context.Request.FilePath);
            Type type = Utility.Find(key);
            if (type == null)
            {
                context.Response.StatusCode = 404;
                return;
            }
            JavaScriptSerializer js = new JavaScriptSerializer();
            js.MaxJsonLength = int.MaxValue;
            if (context.Request.HttpMethod != "POST")
            {
                context.Response.ContentType = "application/x-javascript";
                context.Response.Write(Proxy(type, context.Request.FilePath, js));
                return;
            }

            object value = null, error = null;
            try
            {
                string name = context.Request.Headers["X-AjaxPro-Method"];
                MethodInfo method = Methods(type).FirstOrDefault(m => m.Name == name);
                if (method == null) throw new MissingMethodException(type.FullName, name);
                string body;
                using (StreamReader sr = new StreamReader(context.Request.InputStream, Encoding.UTF8)) body = sr.ReadToEnd();
                IDictionary<string, object> input = (body.Trim().Length == 0 ? null : js.DeserializeObject(body) as IDictionary<string, object>)
                    ?? new Dictionary<string, object>();
                ParameterInfo[] ps = method.GetParameters();
                object[] args = new object[ps.Length];
                for (int i = 0; i < ps.Length; i++)
                {
                    object v;
                    input.TryGetValue(ps[i].Name, out v);
                    args[i] = ToType(v, ps[i].ParameterType);
                }
                object target = method.IsStatic ? null : Activator.CreateInstance(type);
                value = ToJson(method.Invoke(target, args));
            }
            catch (Exception ex)
            {
                if (ex is TargetInvocationException && ex.InnerException != null) ex = ex.InnerException;
                error = new Dictionary<string, object> { { "Message", ex.Message }, { "Type", ex.GetType().FullName } };
            }
            context.Response.ContentType = "application/json";
            context.Response.Write(js.Serialize(new Dictionary<string, object> { { "value", value }, { "error", error } }));
        }

        // JSON 值 -> 参数类型
        static object ToType(object v, Type t)
        {
            if (v == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            t = Nullable.GetUnderlyingType(t) ?? t;
            if (t.IsInstanceOfType(v)) return v;
            if (t == typeof(DateTime) && v is string) return DateTime.Parse((string)v, CultureInfo.InvariantCulture);
            if (t.IsEnum) return Enum.Parse(t, v.ToString());
            return Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
        }

        // 返回值 -> 可序列化对象（DataTable / DataSet / DBNull）
        static object ToJson(object o)
        {
            if (o == null || o is DBNull) return null;
            DataSet ds = o as DataSet;
            if (ds != null)
                return new Dictionary<string, object> { { "Tables", ds.Tables.Cast<DataTable>().Select(ToJson).ToList() } };
            DataTable dt = o as DataTable;
            if (dt != null)
            {
                List<DataColumn> cols = dt.Columns.Cast<DataColumn>().ToList();
                return new Dictionary<string, object> {
                    { "Columns", cols.Select(c => c.ColumnName).ToList() },
                    { "Rows", dt.Rows.Cast<DataRow>().Select(r => cols.ToDictionary(c => c.ColumnName, c => ToJson(r[c]))).ToList() }
                };
            }
            return o;
        }

        static string Proxy(Type type, string url, JavaScriptSerializer js)
        {
            AjaxNamespaceAttribute ns = (AjaxNamespaceAttribute)Attribute.GetCustomAttribute(type, typeof(AjaxNamespaceAttribute));
            StringBuilder sb = new StringBuilder();
            sb.Append("(function(){var u=").Append(js.Serialize(url)).Append(@";
function c(m,n,a){var o={},i,cb=a[n.length],as=typeof cb=='function';
for(i=0;i<n.length;i++)o[n[i]]=a[i]===undefined?null:a[i];
var x=window.XMLHttpRequest?new XMLHttpRequest():new ActiveXObject('Microsoft.XMLHTTP');
function r(){try{return JSON.parse(x.responseText,function(k,s){var d=typeof s=='string'&&/^\/Date\((-?\d+)\)\/$/.exec(s);return d?new Date(+d[1]):s;});}
catch(e){return {value:null,error:{Message:x.status+' '+x.statusText}};}}
x.open('POST',u,as);x.setRequestHeader('Content-Type','application/json; charset=utf-8');x.setRequestHeader('X-AjaxPro-Method',m);
if(as)x.onreadystatechange=function(){if(x.readyState==4)cb(r());};
x.send(JSON.stringify(o));return as?undefined:r();}
var p=window,s=").Append(js.Serialize(ns != null ? ns.Name : type.FullName)).Append(".split('.'),i;for(i=0;i<s.length;i++)p=p[s[i]]||(p[s[i]]={});\n");
            foreach (MethodInfo m in Methods(type))
                sb.Append("p.").Append(m.Name).Append("=function(){return c('").Append(m.Name).Append("',")
                  .Append(js.Serialize(m.GetParameters().Select(x => x.Name).ToArray())).Append(",arguments);};\n");
            return sb.Append("})();\n").ToString();
        }
    }
}
