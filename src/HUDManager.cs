/*
 * Shows floating text messages at world positions using objects from the "POOL_NGUI_HUD" pool. The
 * static ShowMessageAt spawns an empty "3DAnchor" at the position and starts a coroutine on the
 * stored instance. The coroutine finds or spawns a HUDText whose UIFollowTarget tracks that
 * anchor, adds the message, and waits until the text is no longer visible. It then forgets the
 * follower and despawns both objects. Awake must run first, because it creates the pool and sets
 * Instance.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using PathologicalGames;

public class HUDManager : MonoBehaviour {
    public static HUDManager Instance { get; private set; }
    /// <summary>
    /// Maps each follower to its HUDText, while followList holds the same followers so GetHUDText
    /// can search them by anchor; a pair is removed from both once its text fades.
    /// </summary>
    private Dictionary<UIFollowTarget, HUDText> followDic = new Dictionary<UIFollowTarget, HUDText>();
    private List<UIFollowTarget> followList = new List<UIFollowTarget>();
    public HUDText HUDTextPrefab;

    void Awake() {
        // Only the first HUDManager is stored, so the static calls always use that one.
        if (Instance == null) {
            Instance = this;
        }
        // The pool is created only once, but both prefab pools below are registered again each
        // time Awake runs.
        if (!PathologicalGames.PoolManager.Pools.ContainsKey("POOL_NGUI_HUD")) {
            var hudPool = PathologicalGames.PoolManager.Pools.Create("POOL_NGUI_HUD");
            hudPool.transform.parent = this.transform;
        }
        PrefabPool hudTextPrefab = new PrefabPool(HUDTextPrefab.transform);
        hudTextPrefab.preloadAmount = 5;
        hudTextPrefab.cullAbove = 15;
        hudTextPrefab.cullDespawned = true;
        PathologicalGames.PoolManager.Pools["POOL_NGUI_HUD"].CreatePrefabPool(hudTextPrefab);
        // The anchor template is a plain empty GameObject, and ShowMessageAt spawns copies of it
        // by this name.
        GameObject target3D = new GameObject("3DAnchor");
        target3D.transform.parent = this.transform;
        PrefabPool hudAnchor3DPrefab = new PrefabPool(target3D.transform);
        hudAnchor3DPrefab.preloadAmount = 5;
        hudAnchor3DPrefab.cullAbove = 15;
        hudAnchor3DPrefab.cullDespawned = true;
        PathologicalGames.PoolManager.Pools["POOL_NGUI_HUD"].CreatePrefabPool(hudAnchor3DPrefab);
        // Pushes five empty messages at the origin through the full spawn, fade and despawn path
        // at startup.
        for (int i = 0; i < 5; ++i)
            HUDManager.ShowMessageAt(string.Empty, Color.yellow, 20, Vector3.zero);
    }

    public static void ShowMessageAt(object message, Color color, int size, Vector3 position) {
        Transform target3D = PathologicalGames.PoolManager.Pools["POOL_NGUI_HUD"].Spawn("3DAnchor", position, Quaternion.identity);
        Instance.StartCoroutine(Instance.ShowMessageAt(message, color, size, target3D));
    }

    public IEnumerator ShowMessageAt(object message, Color color, int size, Transform atTarget) {
        // If HUDTextPrefab or HUDRoot.go is missing after this frame, no text is shown and only
        // the anchor is despawned.
        yield return 1;
        if (HUDTextPrefab != null && HUDRoot.go != null) {
            HUDText ht = GetHUDText(atTarget);
            yield return 1;
            // In fruit mode the message is also passed to SetSprite on the text's Manager before
            // it is added.
            if (GameController.Instance.IsFruitMode) {
                ht.Manager.SetSprite(message);
            }
            ht.Add(message, color, 0f, size);
            // Once the text has faded, it goes back to the pool and its follower is forgotten.
            while (ht.isVisible)
                yield return null;
            UIFollowTarget target = ht.GetComponent<UIFollowTarget>();
            followList.Remove(target);
            followDic.Remove(target);
            PathologicalGames.PoolManager.Pools["POOL_NGUI_HUD"].Despawn(ht.transform);
        }
        PathologicalGames.PoolManager.Pools["POOL_NGUI_HUD"].Despawn(atTarget);
    }

    private static HUDText GetHUDText(Transform atTarget) {
        HUDText result = null;
        // Searches from the end of the list and reuses the first HUDText already following this
        // anchor; if none is found, a new one is spawned.
        int i = Instance.followList.Count;
        while (i > 0) {
            if (Instance.followList[--i].target == atTarget) {
                result = Instance.followDic[Instance.followList[i]];
                break;
            }
        }
        if (result == null) {
            result = SpawnHUDText(atTarget);
        }
        return result;
    }

    private static HUDText SpawnHUDText(Transform atTarget) {
        Transform t = HUDManager.AddChild(HUDRoot.go, Instance.HUDTextPrefab.transform);
        HUDText hudText = t.GetComponent<HUDText>();
        UIFollowTarget target = t.GetComponent<UIFollowTarget>();
        target.target = atTarget;
        // Guards against a pooled follower that is still registered, because Dictionary.Add throws
        // on a duplicate key.
        if (!Instance.followDic.ContainsKey(target)) {
            Instance.followList.Add(target);
            Instance.followDic.Add(target, hudText);
        }
        return hudText;
    }

    private static Transform AddChild(Transform parent, Transform prefab) {
        Transform t = PathologicalGames.PoolManager.Pools["POOL_NGUI_HUD"].Spawn(prefab);
        if (t != null && parent != null) {
            Transform myTrans = t.transform;
            // The spawned text is placed under the HUD root, and its local transform is reset to
            // the origin; UIFollowTarget then moves it to the anchor.
            myTrans.parent = parent;
            myTrans.localPosition = Vector3.zero;
            myTrans.localRotation = Quaternion.identity;
            myTrans.localScale = Vector3.one;
        }
        return t;
    }
}
