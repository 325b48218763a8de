using UnityEngine;
using System;
using System.Collections.Generic;

namespace Actors
{
    /// <summary>
    /// Spawns objects at free spawners and counts live ones against MaximumObjectsCount.
    /// </summary>
    public class ObjectFactory : MonoBehaviour
    {
        public int MaximumObjectsCount = 16;

        public List<ObjectBase> SmallObjectPrefabs;
        public List<ObjectBase> BigObjectPrefabs;
        public List<ObjectSpawner> Spawners;

        [ReadOnly]
        public int _CurrentObjectsCount;

        int _PreviousSpawner;
        ObjectBase _ObjSpawned;
        ObjectBase _PrefabSelected;
        float _Random;

        private void Awake()
        {
            Game.Director.RegisterObjectFactory(this);
        }

        /// <summary>
        /// Must be called exactly once per spawned object, otherwise the count and the occupied
        /// flags drift.
        /// </summary>
        public void RemoveObject(int spawnerindex)
        {
            Spawners[spawnerindex].isOccupied = false;
            _CurrentObjectsCount--;
        }

        // Returns the ID of the object that has been spawned
        public int Spawn1Object(float smallobjectproportion)
        {
          // At the cap, or with every spawner taken, nothing spawns and 0 is returned, which the
          // receiver stores as an already satisfied slot.
          if(_CurrentObjectsCount < MaximumObjectsCount && Spawners.Exists(spawner => !spawner.isOccupied))
            {
                _Random = UnityEngine.Random.value;

                // Random.value is in [0,1]; a proportion of 1 always picks a small prefab, 0 picks
                // big except when value is exactly 0.
                if (_Random <= smallobjectproportion)
                {
                    _PrefabSelected = SmallObjectPrefabs[UnityEngine.Random.Range(0, SmallObjectPrefabs.Count)];
                }
                else
                {
                    _PrefabSelected = BigObjectPrefabs[UnityEngine.Random.Range(0, BigObjectPrefabs.Count)];
                }
                Debug.Log(_PrefabSelected + " " + SmallObjectPrefabs.Count);

                _PreviousSpawner = ObtainRandomSpawner();
                // The spawner index is chosen before Instantiate, because the spawner's position
                // and rotation place the new object.
                _ObjSpawned = Instantiate(_PrefabSelected, Spawners[_PreviousSpawner].transform.position, Quaternion.identity);
                _ObjSpawned.Initialize(Spawners[_PreviousSpawner].transform.rotation, _PreviousSpawner);
                _CurrentObjectsCount++;
                return _ObjSpawned.ID;
            }
            return 0;
        }

        /// <summary>
        /// Retries by recursion until it finds a spawner that is free and differs from the previous
        /// pick; the previous pick is taken again only when no other spawner is free. Needs one
        /// free spawner.
        /// </summary>
        int ObtainRandomSpawner()
        {
            int RandomSpawner = UnityEngine.Random.Range(0, Spawners.Count);
            bool AnotherIsFree = Spawners.Exists(spawner => !spawner.isOccupied && spawner != Spawners[_PreviousSpawner]);

            if((RandomSpawner == _PreviousSpawner && AnotherIsFree) || Spawners[RandomSpawner].isOccupied)
            {
                RandomSpawner = ObtainRandomSpawner();
            }

            Spawners[RandomSpawner].isOccupied = true;
            return RandomSpawner;
        }
    }
}
