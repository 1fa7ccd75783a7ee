// Stand-in for the PoolManager plug-in (PathologicalGames): pools that the scene holds, which
// reuse despawned instances of their prefabs or instantiate new ones.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPools Pools = new SpawnPools();
    }

    public class SpawnPools
    {
        public SpawnPool this[string poolName] => Object.FindObjectsOfType<SpawnPool>().First(p => p.poolName == poolName);
    }

    public class SpawnPool : MonoBehaviour
    {
        public string poolName;
        public List<Transform> prefabs;
        private readonly Dictionary<Transform, string> prefabOf = new Dictionary<Transform, string>();
        private readonly HashSet<Transform> spawned = new HashSet<Transform>();

        public Transform Spawn(string prefabName)
        {
            var instance = prefabOf.Where(p => p.Value == prefabName && !spawned.Contains(p.Key)).Select(p => p.Key).FirstOrDefault();
            if (instance == null)
            {
                instance = Instantiate(prefabs.First(p => p.name == prefabName));
                instance.SetParent(transform);
                prefabOf[instance] = prefabName;
            }
            spawned.Add(instance);
            instance.gameObject.SetActive(true);
            return instance;
        }

        public void Despawn(Transform instance)
        {
            spawned.Remove(instance);
            instance.gameObject.SetActive(false);
        }

        public bool IsSpawned(Transform instance) => spawned.Contains(instance);
    }
}
