/*
 * Scrolls a row of pooled objects by speed. Start places startCount of them objSize.y apart along
 * z from the spawner. Each Update moves them, frees those within the accepted distance of
 * reusePosition on any checked axis, and refills the row up to cycleCount past the last object. It
 * adds one more object when the last one lies within one size step of the base.
 */
using System.Collections.Generic;
using UnityEngine;

public class Spawner : MonoBehaviour
{
    [SerializeField] private GameObject prefab;
    [SerializeField] private int startCount = 1;
    [SerializeField] private int cycleCount = 1;

    [SerializeField] private Vector3 reusePosition;
    /// <summary>
    /// There is one flag per axis (x, y, z); only checked axes can trigger reuse.
    /// </summary>
    [SerializeField] private bool[] axisToCheck = new bool[3];
    [SerializeField] private float aceptedForReuseDistanceToReusePosition = 5f;

    private List<GameObject> _spawnedObjects = new List<GameObject>();
    [SerializeField] private Vector2 objSize;
    private Core.Pool _pool;
    private Vector3 _basePosition;
    public Vector3 speed;

    private void Start()
    {
        if (prefab == null)
        {
            Debug.Log("Prefab cant be null");
            return;
        }

        _pool = new Core.Pool(prefab);
        _basePosition = transform.position;

        for (var i = 0; i < startCount; i++)
        {
            var platform = _pool.Obtain();
            var platformPositionTemp = platform.transform.position;
            platformPositionTemp.z += objSize.y * i;
            // The instance's own position serves as an offset from the spawner, shifted one size
            // step per index; with objSize.y 10, the third object sits 20 further along z.
            platform.transform.position = transform.position + platformPositionTemp;
            _spawnedObjects.Add(platform);
        }
    }

    public void updateSpeed(float x , float y , float z)
    {
        speed.Set(x,y,z);
    }
    
    private void Update()
    {
        // Iterating backward means a removal does not skip the next element.
        for (var i = _spawnedObjects.Count - 1; i >= 0; i--)
        {
            var newPosition = _spawnedObjects[i].transform.position + speed * Time.deltaTime;
            if (axisToCheck[0] && Mathf.Abs(reusePosition.x - newPosition.x) < aceptedForReuseDistanceToReusePosition ||
                axisToCheck[1] && Mathf.Abs(reusePosition.y - newPosition.y) < aceptedForReuseDistanceToReusePosition ||
                axisToCheck[2] && Mathf.Abs(reusePosition.z - newPosition.z) < aceptedForReuseDistanceToReusePosition)
            {
                _pool.Free(_spawnedObjects[i]);
                _spawnedObjects.Remove(_spawnedObjects[i]);
            }
            else
            {
                _spawnedObjects[i].transform.position = newPosition;
            }
        }


        if (_spawnedObjects.Count < cycleCount)
        {
            // The bound is recomputed as the list grows, so only about half the missing count is
            // added per frame: with 4 missing, 2 are added.
            for (var i = 0; i < cycleCount - _spawnedObjects.Count; i++)
            {
                var platform = _pool.Obtain();
                // Each new object goes one size step past the last; a row that emptied starts again
                // one step past its base.
                var platformPositionTemp = _spawnedObjects.Count > 0 ? _spawnedObjects[_spawnedObjects.Count - 1].transform.position : _basePosition;
                platformPositionTemp.z += objSize.y;
                platform.transform.position = platformPositionTemp;
                _spawnedObjects.Add(platform);
            }
        }

        // When the last object is less than one size step past the base on z, one more is placed
        // beyond it.
        if (_spawnedObjects[_spawnedObjects.Count - 1].transform.position.z < _basePosition.z + objSize.y)
        {
            var platform = _pool.Obtain();
            var platformPositionTemp = _spawnedObjects[_spawnedObjects.Count - 1].transform.position;
            platformPositionTemp.z += objSize.y;
            platform.transform.position = platformPositionTemp;
            _spawnedObjects.Add(platform);
        }
    }
}
