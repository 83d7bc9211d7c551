using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

[RequireComponent(typeof(UISprite))]
public class ModelsSlider : MonoBehaviour
{
	/// <summary> The background sprite. </summary>
	public UISprite modelSprite;
	/// <summary> The background grid which BGs are in. </summary>
	public UIGrid grid;
	/// <summary> The slider to display which slot we are currently. </summary>
	public UIScrollView slider; 
	/// <summary> On new image show, the action to invoke - to set the image sprite </summary>
	public System.Action<int> ShowModels;
	
	private bool onCenterEvent = false;
	
	/// <summary> The scale of the gun when it's on the center </summary>
	public float scaleOnCenter = 1.0f;

	private Transform gridTrans;
	/// <summary>
	//The chache of previous background sprites.
	/// </summary>
	private Dictionary<int, UISprite> cachedBGUISprites = new Dictionary<int, UISprite>();

	public Transform cachedUIGridTransform {
		get {
			if (gridTrans == null)
				gridTrans = grid.transform;
			return gridTrans;
		}
	}

	void Awake()
	{
		modelSprite.gameObject.SetActive(false);
	}

	public void Show (int current, ItemTypes type)
	{
		// The handler is attached only if none is set, so one set elsewhere is left in place.
		if (slider.centerOnChild && slider.centerOnChild.onCenter == null)
			slider.centerOnChild.onCenter = OnCenter;

		var models	= ItemsDataBase.Instance.GetAllItemsByTypeWithoutGoldGuns(type);

		// Turned back on before CenterOn, so the first centring reports its model.
		onCenterEvent = false;
		
		CreateModelSprite(cachedBGUISprites.Count, models);
		
		grid.Reposition();
		
		onCenterEvent = true;

		// current indexes the models array; an index outside the cached sprites throws.
		slider.centerOnChild.CenterOn(cachedBGUISprites[current].transform);
	}

	/// <summary>
	/// Creates the model sprite.
	/// </summary>
	/// <param name="start">New UISprites start</param>
	/// <param name="models">models</param>
	void CreateModelSprite (int start, BaseItemModel[] models)
	{
		for (int i = start; i < models.Length; ++i)
		{
			UISprite sprite = Instantiate (modelSprite) as UISprite;
			Transform trans = sprite.cachedTransform;
			
			trans.parent 			= cachedUIGridTransform;
			trans.localPosition 	= Vector3.zero;
			trans.localScale 		= Vector3.one;
			trans.gameObject.SetActive(true);
			
			cachedBGUISprites.Add (i, sprite);
		}
		
		for (int i = 0; i < start; ++i)
		{
			// Sprites beyond the model count stay cached but hidden.
			cachedBGUISprites [i].cachedGameObject.SetActive (i < models.Length);
		}

		for (int i = 0; i < models.Length; ++i)
		{
			UISprite sprite = cachedBGUISprites [i];
			// The name starts with a two-digit index, which OnCenter parses back into the model
			// index.
			sprite.name = string.Format ("{0:D2}-{1}|{2}", i, models[i].ID, models[i].CName);
			// The sprite name is the item ID, so the atlas must hold a sprite named by each ID.
			sprite.spriteName	= models[i].ID;
		}
	}

	void OnCenter(GameObject centeredObject)
	{	// 统一修改所有子枪的尺寸
		foreach (KeyValuePair<int, UISprite> iter in cachedBGUISprites)
		{
			iter.Value.transform.DOScale(Vector3.one, 0.25f);
		}

		centeredObject.transform.DOScale(Vector3.one * scaleOnCenter, 0.25f);

		if (onCenterEvent && ShowModels != null)
			ShowModels (int.Parse(centeredObject.name.Substring(0, 2)));
	}
}
