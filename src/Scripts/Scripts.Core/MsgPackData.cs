/*
 * Base for master tables. Each subclass keeps one static instance, whose records are replaced only
 * after a checksum check and a successful decode of the downloaded data. Subclasses build their
 * indexes in OnLoad.
 */
using System.Collections.Generic;

namespace Sentai
{
	/// <summary>
	/// ダウンロード済みのマスター(zip/ラベル名 の MessagePack された レコード配列)を読み込んだテーブル
	/// </summary>
	public class MsgPackData<TTable, TRecord> where TTable : MsgPackData<TTable, TRecord>, new()
	{
		private static TTable instance;

		protected List<TRecord> records = new List<TRecord>();

		protected static TTable Instance
		{
			get
			{
				// Before any load succeeds, an empty table is created, so getters return null or
				// empty results.
				if (instance == null) instance = new TTable();
				return instance;
			}
		}

		protected static List<TRecord> Records
		{
			get { return Instance.records; }
		}

		public static bool CreateInstance(EMasterIndex index)
		{
			if (!Data.CheckMD5(index))
			{
				return false;
			}
			TRecord[] list = Data.MasterLoad<TRecord[]>(index, null);
			if (list == null)
			{
				return false;
			}
			// The new table is fully built and indexed before it is swapped in, so a failed load
			// leaves the previous instance in place.
			TTable table = new TTable();
			table.records = new List<TRecord>(list);
			table.OnLoad();
			instance = table;
			return true;
		}

		// 読み込み後の索引作成
		protected virtual void OnLoad() {}
	}
}
