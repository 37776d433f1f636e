/*
 * Serializable row for one team: its IDs, name, deployable card count and internal sort order.
 */
namespace Sentai
{
    [System.Serializable]
    public class MSentai {
        public int sid;//戦隊ID
        public int scid;//星カテゴリID
        public string name;//戦隊名
        public int possibleQuantity;//出動可能カード枚数(戦隊連携で参照するが、戦隊連携機能自体が無くなる予定)
        public int listOrder; // 内部ソート順(外部公開していない制限解除した時用の値)
    }
}
