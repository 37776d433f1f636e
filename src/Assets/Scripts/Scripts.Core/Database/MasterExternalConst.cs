/*
 * Serializable row holding one external constant as typed string text.
 */
namespace Sentai
{
    /// <summary>
    /// 外部定数マスター
    /// </summary>
    [System.Serializable]
    public class MExternalConst {
        public int exConstId;
        public string type;
        public string value;
    }
}
