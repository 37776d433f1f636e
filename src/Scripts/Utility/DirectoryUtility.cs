/*
 * Creates the directory at path only when none exists there; it returns the new DirectoryInfo, or
 * null when the directory was already present.
 */
using System.IO;

namespace Sentai
{
    /// <summary>
    /// ディレクトリ操作に関するユーティリティクラス
    /// </summary>
    public class DirectoryUtility
    {
        /// <summary>
        /// 安全なディレクトリ作成
        /// 既にぺディレクトリが存在する場合は何もしない
        /// </summary>
        public static DirectoryInfo SafeCreateDirectory(string path)
        {
            if (Directory.Exists(path))
            {
                return null;
            }
            return Directory.CreateDirectory(path);
        }
    }
}
