/*
 * Reuses GameObjects instead of destroying them, with one pool per source object keyed by its
 * instance ID. Each pool is a list of inactive copies parented under a holder GameObject, and that
 * holder sits under the manager. Spawn pops the most recently returned copy, or instantiates a new
 * one tagged with a PoolingObject that records the source ID. Despawn deactivates a tagged copy
 * and pushes it back onto that pool, and destroys any object that carries no tag.
 */
namespace Sentai
{
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// オブジェクトプール管理クラス.
	/// </summary>
	public class ObjectPoolManager : SingletonMonoBehaviour<ObjectPoolManager>
	{
		/// <summary>
		/// プールデータ流し込み用Dictionary.
		/// </summary>
		private Dictionary<int, PoolManageData> pool = new Dictionary<int, PoolManageData>();
		
        /// <summary>
        /// 複数オブジェクトプールの生成/利用
        /// </summary>
        /// <returns>プールから生成・有効化したオブジェクト.</returns>
        /// <param name="baseObject">プール内から取り出すオブジェクト.</param>
        public static GameObject Spawn(Object baseObject)
		{
			int baseObjectId			= baseObject.GetInstanceID();
			PoolManageData poolData		= null;
			// The first Spawn for a source creates its pool and a holder named after the source.
			// Copies tagged later can then find their pool in Despawn.
			if (!Instance.pool.ContainsKey(baseObjectId))
			{
				poolData 							= new PoolManageData();
				poolData.poolObject					= new GameObject();
				poolData.poolObject.name			= "pool : " + baseObject.name;
				poolData.poolObject.transform.parent = Instance.transform;

				
				Instance.pool[baseObjectId]			= poolData;
			}
			else
			{
				poolData						= Instance.pool[baseObjectId];
			}
			
			GameObject spawnedObject		= null;
			int poolCount					= poolData.poolingObjects.Count;
			if (poolCount == 0)
			{
				// The cast yields null when baseObject is not a GameObject, and AddComponent on
				// the next line then throws.
				spawnedObject				= Instantiate(baseObject) as GameObject;
				PoolingObject poolingObject	= spawnedObject.AddComponent<PoolingObject>();
				poolingObject.baseObjectId	= baseObjectId;
			}
			else
			{
				// Taking the last element uses the list as a stack, so removal needs no shifting.
				// The copy is re-enabled and detached from the holder to the scene root.
				spawnedObject				= poolData.poolingObjects[poolCount - 1];
				poolData.poolingObjects.RemoveAt(poolCount - 1);
				spawnedObject.SetActive(true);
				spawnedObject.transform.parent = null;
			}
			
			return spawnedObject;			
		}

		/// <summary>
		/// オブジェクトの生成.
		/// </summary>
		/// <returns>The spawn.</returns>
		/// <param name="baseObject">Base object.</param>
		/// <param name="position">Position.</param>
		/// <param name="rotation">Rotation.</param>
		public static GameObject Spawn(Object baseObject, Vector3 position, Quaternion rotation)
		{
			// Position and rotation are applied after the copy is activated and detached, so a
			// reused copy does not keep its old pose.
			GameObject spawnedObject	= Spawn(baseObject);
			
			spawnedObject.transform.position	= position;
			spawnedObject.transform.rotation	= rotation;
			
			return spawnedObject;
		}
		
        /// <summary>
        /// 使用が終わったオブジェクトの回収
        /// </summary>
        /// <param name="spawnObject">回収するオブジェクト.</param>
        public static void Despawn(GameObject spawnObject)
		{
			PoolingObject poolingObject		= spawnObject.GetComponent<PoolingObject>();
			if (poolingObject == null)
			{
				// Objects that Spawn did not create have no pool to return to, so they are
				// destroyed instead.
				Destroy(spawnObject);
				return;
			}
			spawnObject.SetActive(false);
			int baseObjectId					= poolingObject.baseObjectId;
			PoolManageData poolData				= Instance.pool[baseObjectId];
			poolData.poolingObjects.Add(spawnObject);
			spawnObject.transform.parent		= poolData.poolObject.transform;
		}

        /// <summary>
        /// プール情報を管理するクラス
        /// </summary>
        /// <remarks>
        /// このクラスをインスタンス化していれば、それをプールとして扱えるクラス
        /// </remarks>
        public class PoolManageData
		{
			public GameObject						poolObject;
			public List<GameObject>					poolingObjects = new List<GameObject>();
		}
	}
}
