/*
 * Creates hand hints by cloning prefabs. CreateHint takes the first entry in HintsPrefabs whose
 * exact type is T and instantiates that hint's parent GameObject. It then places the clone under
 * this object with unit scale at local zero, and returns the T found in the clone's children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.CyneTec.Unity3D.HandHint
{
    public class HandHintFactory : MonoBehaviour
    {
        public List<HandHintBase> HintsPrefabs;

        public T CreateHint<T>() where T : HandHintBase
        {
            // The type must match exactly, so a subclass of T does not count. The parent is cloned
            // because hints move their transform.parent.
            UnityEngine.Object prefab = HintsPrefabs.FirstOrDefault(h => h.GetType() == typeof(T)).transform.parent.gameObject;
            GameObject hintObject = Instantiate(prefab) as GameObject;
            hintObject.transform.parent = transform;
            hintObject.transform.localScale = Vector3.one;
            hintObject.transform.localPosition = Vector3.zero;
            return hintObject.GetComponentInChildren<T>();
        }
    }
}
