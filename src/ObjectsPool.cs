/*
 * ObjectsPool keeps reusable GameObjects grouped under string keys, each group created from one
 * prefab, with inactive objects counting as free. createPool registers the prefab and
 * pre-instantiates inactive copies; getObject hands out the first inactive copy or instantiates a
 * new one when all are in use.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectsPool : MonoBehaviour 
{
	public static ObjectsPool inst;

	private Dictionary<string, List<GameObject>> poolDictionary = new Dictionary<string, List<GameObject>>();
	private Dictionary<string, GameObject> prefabsMap = new Dictionary<string, GameObject>();

	void Awake ()
	{
		// Each Awake overwrites the static reference, so the last pool to wake becomes inst.
		inst = this;
	}

	public void createPool(string poolKey, GameObject prefab, int poolSize)
	{
		// A repeated key is ignored, leaving the first prefab and pool size in place.
		if (!poolDictionary.ContainsKey(poolKey))
        {
            prefabsMap.Add(poolKey, prefab);
            poolDictionary.Add(poolKey, new List<GameObject>());

			for (int i = 0; i < poolSize; i++)
			{
				extendPool(poolKey);
			}
		}
	}

	/// <summary>
	/// Returns null for an unregistered key; the caller must activate the object, otherwise the
	/// next call returns the same one.
	/// </summary>
	public GameObject getObject(string poolKey)
	{
		GameObject obj = null;

		if (poolDictionary.ContainsKey(poolKey))
		{
			List<GameObject> objectList = poolDictionary[poolKey];
			for (int i = 0; i < objectList.Count; i++)
			{
				if (!objectList[i].activeSelf)
				{
					obj = objectList[i];
					break;
				}
			}

			if (obj == null)
			{
				obj = extendPool(poolKey);
			}
		}

		return obj;
	}

	private GameObject extendPool(string poolKey)
	{
		// New copies start inactive so they count as free until handed out.
		GameObject obj = GameObject.Instantiate(prefabsMap[poolKey]);
		obj.SetActive(false);
		poolDictionary[poolKey].Add(obj);

		return obj;
	}
}
