/*
 * Base class for sale panels. Subclasses draw a sale, a gun or an ally. Awake finds the owning
 * object and gets or creates a shared particle pool. On the first Awake that has an itemPs prefab,
 * it builds one copy, parks it far offscreen on the Popup layer and registers it in the pool as
 * psItem. DrawItem can then spawn one of these under each item label, and Purge despawns
 * everything in that pool.
 */
using PathologicalGames;
using UnityEngine;

public abstract class AbstractUISale : MonoBehaviour
{
    public UILabel saleTitle;
    public UISprite spDiscount;
    public GameObject itemPs;

    protected GameObject owner;
    protected SpawnPool pool;

    /// <summary>
    /// Static, so every instance sees the same flag and the prefab pool is registered only once.
    /// </summary>
    private static bool itemPsCached;

    public abstract bool Draw();
    public abstract bool DrawGun(string id);
    public abstract bool DrawAlly(string id);

    protected virtual void Awake()
    {
        owner = saleTitle.root.transform.parent.gameObject;
        if (!PoolManager.Pools.TryGetValue("POOL_PARTICLE_SYSTEM", out pool))
        {
            pool = PoolManager.Pools.Create("POOL_PARTICLE_SYSTEM", owner);
        }

        if (itemPs && !itemPsCached)
        {
            GameObject go = itemPs.Instantiate();
            go.name = "psItem";
            go.transform.parent = owner.transform;
            go.transform.localPosition = new Vector3(1000f, 1000f, 1000f);
            vp_Layer.Set(go, LayerMask.NameToLayer("Popup"), true);
            pool.CreatePrefabPool(new PrefabPool(go.transform));
            go.SetActive(false);
            itemPsCached = true;
        }
    }

    protected void DrawItem(UILabel item, int count)
    {
        item.text = string.Format("x{0}", count.ToString("N0"));
        Transform ps = PoolManager.Pools["POOL_PARTICLE_SYSTEM"].Spawn("psItem", item.transform.parent);
        ps.localScale = Vector3.one;
        ps.localPosition = Vector3.zero;
    }

    public virtual void Purge()
    {
        PoolManager.Pools["POOL_PARTICLE_SYSTEM"].DespawnAll();
    }
}
