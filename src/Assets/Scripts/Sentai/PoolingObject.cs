/*
 * Tag component holding the source ID that Despawn uses to pick the pool.
 */
namespace Sentai
{
    using System;

    /// <summary>
    /// PoolingObjectを持つクラス.
    /// </summary>
    public class PoolingObject : CustomMonoBehaviour
	{
		[NonSerialized]
		public int			baseObjectId;
	}
}
