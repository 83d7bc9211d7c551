/*
 * Sale panel base that shows one gun or one ally as a slowly turning 3D model under goModel, with
 * its localized name and a pooled glow effect. DrawGun or DrawAlly fills the single item slot,
 * loads a prefab from Resources, puts it on the UI model layer and records drawTime. LateUpdate
 * then spins the model once two seconds have passed. A panel holds one item until Purge clears the
 * slot and destroys the model. The glow template is built in the first Awake that has gunPs set
 * and is shared by every instance through a static flag.
 */
using UnityEngine;
using PathologicalGames;

/// <summary>
/// 有枪械跟Ally
/// </summary>
public abstract class AbstractUISaleGunAndAlly : AbstractUISale
{
	/// <summary>
	/// 枪名
	/// </summary>
    public UILabel lbName;
	/// <summary>
	/// 枪模型的父物件
	/// </summary>
    public GameObject goModel;
	/// <summary>
	/// 枪模型上的金光特效
	/// </summary>
    public GameObject gunPs;

	/// <summary>
	/// 枪械的数据结构
	/// </summary>
	/// <value>The gun.</value>
	protected GunModel gun { get { return this.item as GunModel; } }
	/// <summary>
	/// 友军的数据结构
	/// </summary>
	/// <value>The ally.</value>
	protected AllyModel ally { get { return this.item as AllyModel; } }
	/// <summary>
	/// Holds whichever gun or ally was drawn; gun and ally cast it with as, so the one that does
	/// not match yields null. While it is non-null, both draw methods refuse to run.
	/// </summary>
	private BaseItemModel item;


	// 枪模型挂的物件
    private GameObject model;
    /// <summary>
    /// Time of the last draw, read by LateUpdate to hold the model still for its first two seconds.
    /// </summary>
    private float drawTime;
	/// <summary>
	/// Static, so only the first Awake across all instances builds and registers the glow template.
	/// </summary>
	private static bool gunPsCached;



	protected override void Awake()
    {
        base.Awake();
        if (gunPs && !gunPsCached)
        {
            // The copy is parked at 1000,1000,1000 and then deactivated, so it serves only as the
            // pool's source; its name "psGun" is the one DrawGun and DrawAlly pass to Spawn.
            GameObject template = GameObjectUtils.Instantiate(gunPs) as GameObject;
            template.name = "psGun";
            template.transform.parent = this.owner.transform;
            template.transform.localPosition = new Vector3(1000, 1000, 1000);
            vp_Layer.Set(template, UIMapState.UIModelLayer);

            pool.CreatePrefabPool(new PrefabPool(template.transform));
            template.SetActive(false);

            gunPsCached = true;
        }
    }


	/// <summary>
	/// 是否多两把枪
	/// </summary>
	/// <returns></returns>
    public override bool Draw()
    {
        return false;
    }


	/// <summary>
	/// 显示枪模型
	/// </summary>
	/// <returns></returns>
	public override bool DrawGun(string id)
    {
        if (string.IsNullOrEmpty(id))
        {
            DEBUG.LogError("GunID ERROR!");
            return false;
        }
        // A second draw on the same panel is rejected until Purge resets item to null.
        if (this.item != null)
        {
            DEBUG.LogError(string.Format("Aready draw [{0}]!", this.item.Name));
            return false;
        }

		// 枪模型
		this.item = ItemsDataBase.Instance.GetGunByID(id) as BaseItemModel;

		// 文本
		this.lbName.text = this.item.LocalizedName;

		// 模型
		GameObject resGun = Resources.Load<GameObject>(string.Format("Weapons/_Models/{0}", id));
        // A missing prefab leaves model null: the name label is still set, but no effect spawns
        // and LateUpdate does nothing.
        model = resGun != null ? GameObjectUtils.Instantiate(resGun) as GameObject : null;

		// 初始化模型的大小、方向
		if (model)
        {
            model.transform.parent = this.goModel.transform;
            // The gun is turned -90 degrees about Y and sized by the item's own Scale, e.g. Scale
            // 1.5 gives 1.5 on every axis.
            model.transform.Rotate(0f, -90f, 0f);
            model.transform.localScale = Vector3.one * this.item.Scale;
            model.transform.localPosition = Vector3.zero;
            vp_Layer.Set(model, UIMapState.UIModelLayer);

			// 特效
			Transform tParticleSystem = PoolManager.Pools["POOL_PARTICLE_SYSTEM"].Spawn("psGun", goModel.transform);
            tParticleSystem.transform.localScale = Vector3.one;
            tParticleSystem.transform.localPosition = new Vector3(0, 0, 64);
        }

		// Stamped even when no model loaded, so the two-second delay always counts from the last
		// successful draw.
		this.drawTime = Time.time;
		return true;
    }
	/// <summary>
	/// 显示Ally模型
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
    public override bool DrawAlly(string id)
    {
        if (string.IsNullOrEmpty(id))
        {
            DEBUG.LogError("AllyID ERROR!");
            return false;
        }
        if (this.item != null)
        {
            DEBUG.LogError(string.Format("Aready draw [{0}]!", this.item.Name));
            return false;
        }

		// 数据
		this.item = ItemsDataBase.Instance.GetAlly(id) as BaseItemModel;
		// 文本
		this.lbName.text = this.item.LocalizedName;

		// 模型
		GameObject resAllyObject = Resources.Load<GameObject>(string.Format("Prefabs/ui_ally{0}", id.PadLeft(2, '0')));
        // The id is padded to two digits, so "3" loads Prefabs/ui_ally03 while "12" stays
        // Prefabs/ui_ally12.
        model = resAllyObject != null ? GameObjectUtils.Instantiate(resAllyObject) as GameObject : null;
		// 初始化模型的大小、方向
		if (model)
        {
            model.transform.parent = this.goModel.transform;
            model.transform.localRotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
            // Ally models use a fixed scale, rotation and offset instead of a per-item Scale.
            model.transform.localScale = new Vector3(72F, 72F, 72F);
            model.transform.localPosition = new Vector3(0f, -100f, 0f);
            vp_Layer.Set(model, UIMapState.UIModelLayer);
            model.SetActive(true);

			// 特效
			Transform tParticleSystem = PoolManager.Pools["POOL_PARTICLE_SYSTEM"].Spawn("psGun", goModel.transform);
            tParticleSystem.transform.localScale = Vector3.one;
            tParticleSystem.transform.localPosition = new Vector3(0, 0, 64);
        }

		this.drawTime = Time.time;
		return true;
    }


	/// <summary>
	/// 模型转动
	/// </summary>
	private void LateUpdate()
    {
        if (this.model == null)
			return;
		// Example: drawn at time 5.0, the model stays still until 7.0, then turns 45 degrees per
		// second about its own Y axis.
		if (Time.time - drawTime < 2.0f)
			return;
		this.model.transform.Rotate(new Vector3(0,45,0) * Time.deltaTime, Space.Self);
    }

	public override void Purge()
    {
        base.Purge();
        // 释放物件
        this.item = null;
        // Clearing item first lets the next DrawGun or DrawAlly pass its guard.
        Destroy(model);
    }

}
