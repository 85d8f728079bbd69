namespace Milanor.WebUI
{
	/// <summary>
	/// WebFtp 显示模式
	/// </summary>
	public enum WebFtpMode
	{
		Detail,
		Icon
	}
}
