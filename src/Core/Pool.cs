using System.Collections.Generic;
using UnityEngine;

namespace Core
{
    /// <summary>
    /// Reuses inactive clones of one prefab instead of instantiating a new one every time.
    /// </summary>
    public class Pool
    {
        private readonly GameObject _prefab;
        private readonly Stack<GameObject> _freeObjects = new Stack<GameObject>();

        public Pool(GameObject prefab)
        {
            _prefab = prefab;
        }

        public Pool(GameObject prefab, int count) : this(prefab)
        {
            for (var i = 0; i < count; i++)
            {
                Free(Object.Instantiate(prefab));
            }
        }

        public GameObject Obtain()
        {
            var obj = _freeObjects.Count > 0 ? _freeObjects.Pop() : Object.Instantiate(_prefab);
            obj.SetActive(true);
            return obj;
        }

        public void Free(GameObject obj)
        {
            obj.SetActive(false);
            _freeObjects.Push(obj);
        }
    }
}
