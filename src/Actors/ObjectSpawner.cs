/*
 * Spawn point whose isOccupied flag the factory sets on spawn and clears on removal.
 */
using UnityEngine;

namespace Actors
{
    public class ObjectSpawner : MonoBehaviour
    {
        [ReadOnly]
        public bool isOccupied; 
    }
}
