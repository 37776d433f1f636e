namespace Sentai
{
	/// <summary>
	/// 装備の属性
	/// </summary>
	public enum DefineAttribute
	{
		None = 0,
	}
}
