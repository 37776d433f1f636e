/*
 * Lists the locations a file can be stored under.
 */
namespace Sentai
{
	/// <summary>
	/// ファイルの保存先
	/// </summary>
	public enum FilePathType
	{
		DataPath,
		StreamingAssetsPath,
		PersistentDataPath,
		TemporaryCachePath,
	}
}
