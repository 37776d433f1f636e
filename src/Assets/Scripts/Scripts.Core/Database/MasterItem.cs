namespace Sentai
{
    [System.Serializable]
    public class MItem {
        public int iid;//アイテムID
        public string name;//名前
        public string description;//説明
        public int itemEffectId;//アイテム効果ID
        public int useFlag;//使用有無
        /// <summary>
        /// useFlag and visibleFlag are separate columns, so an item can be usable yet hidden.
        /// </summary>
        public int visibleFlag;//画面上での表示許可
        public int listOrder;//表示順
    }
}
