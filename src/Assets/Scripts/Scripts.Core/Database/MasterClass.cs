/*
 * Serializable row pairing a class ID with its display name.
 */
namespace Sentai
{
    /// <summary>メインカタチ(クラス)マスター</summary>
    [System.Serializable]
    public class MClass
    {
        public int classId; //!< メインカタチ(クラス)ID
        public string name; //!< メインカタチ(クラス)名
    }
}
