/*
 * Serializable passive-effect row whose condition and effect ID lists are held as unparsed
 * strings.
 */
namespace Sentai
{
    /// <summary>パッシブ効果マスター</summary>
    [System.Serializable]
    public class MPassive
    {
        public int psvId; //!< パッシブ効果ID
        public string name; //!< 名前
        public string description; //!< 説明
        public string psvCondIds; //!< パッシブ効果発動条件ID
        public string psvEffectIds; //!< パッシブ効果発動効果ID
    }
}
