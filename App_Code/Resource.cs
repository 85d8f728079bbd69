  /*
   * Gives typed access to the App_GlobalResources.Resource resource set in this assembly through
   * one lazily created, statically cached ResourceManager. It also holds an optional culture that
   * lookups can use instead of the thread's UI culture.
   */
  using System.Globalization;
  using System.Resources;
  using System.Reflection;
  /// <summary>
  /// 一个强类型的资源类，用于查找本地化的字符串等。
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  internal partial class Resource {
    #pragma warning disable 1591
    /// <summary>
    /// Created on the first ResourceManager read and reused afterwards.
    /// </summary>
    private static global::System.Resources.ResourceManager resourceMan;
    /// <summary>
    /// Null until it is assigned through Culture.
    /// </summary>
    private static global::System.Globalization.CultureInfo resourceCulture;

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Web.Application.StronglyTypedResourceProxyBuilder", "16.0.0.0")]
    internal static global::System.Resources.ResourceManager ResourceManager {
      get {
        global::System.Resources.ResourceManager temp = global::Resource.resourceMan;
        // Concurrent first reads may each build a manager; whichever is stored last is kept.
        if (object.ReferenceEquals(temp, null)) {
          temp = new global::System.Resources.ResourceManager("App_GlobalResources.Resource", typeof(Resource).Assembly);
          global::Resource.resourceMan = temp;
        }
        return temp;
      }
    }

    /// <summary>
    ///   使用此强类型资源类，为所有资源查找
    ///   重写当前线程的 CurrentUICulture 属性。
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Web.Application.StronglyTypedResourceProxyBuilder", "16.0.0.0")]
    internal static global::System.Globalization.CultureInfo Culture {
      get {
        return Resource.resourceCulture;
      }
      set {
        Resource.resourceCulture = value;
      }
    }
  }
#pragma warning restore 1591
