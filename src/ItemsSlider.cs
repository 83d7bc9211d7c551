using UnityEngine;
using System.Collections.Generic;

// This class handles the slider for various Items

public class ItemsSlider : MonoBehaviour
{	
	/// <summary> The background sprite. </summary>
	public UISprite bgSprite;
	/// <summary> The background widget, used to calculate slider width </summary>
	public UIWidget bgWidget;
	/// <summary> The background grid which BGs are in. </summary>
	public UIGrid grid;
	/// <summary> The slider to display which slot we are currently. </summary>
	public UISlider slider; 
	/// <summary> The action do on next image show - to set the NumberText of current image </summary>
	public System.Action<int> ShowItems;
	
	/// <summary>
	/// Suppresses OnChange while Show rebuilds the slider, so a layout change does not fire
	/// onChange.
	/// </summary>
	private bool onChangeEvent = false;
	
	
	private Transform gridTrans;
	/// <summary>
	//The chache of previous background sprites.
	/// </summary>
	private Dictionary<int, UISprite> cachedBGUISprites = new Dictionary<int, UISprite>();
	
	/// <summary> On Button Change event, the method to invoke. </summary>
	public EventDelegate onChange = new EventDelegate();
	/// <summary> On Button Center event, the method to invoke. </summary>
	public EventDelegate onCenter = new EventDelegate();
	
	/// <summary>
	/// -1 until Show records the index it sets, which later drags are compared with.
	/// </summary>
	private int lastIndex = -1;
	
	public Transform cachedUIGridTransform {
		get {
			if (gridTrans == null)
				gridTrans = grid.transform;
			return gridTrans;
		}
	}
	
	
	void Awake ()
	{
		//Add the first one - the template one.
		cachedBGUISprites.Add (0, bgSprite);
		EventDelegate.Add (slider.onChange, new EventDelegate.Callback (OnChange));
	}
	
	/// <summary>
	/// Show the specified param:current and param:length.
	/// </summary>
	/// <param name="current">Current.</param>
	/// <param name="length">Length.</param>
	public void Show (int current, int length)
	{
		// With zero or one item there is nothing to slide, so the slider is hidden and no layout
		// is made.
		if (length <= 1)
		{
			slider.gameObject.SetActive(false);
			return;
		}
		else
			slider.gameObject.SetActive(true);
		
		onChangeEvent = false;
		
		// Only slots beyond the cached count are created; older ones are reused or hidden.
		CreateBGUISprites (cachedBGUISprites.Count, length);
		
		// Width spans the distance between the first and last cell centres, e.g. 5 items at 100
		// wide give 400.
		bgWidget.width = Mathf.RoundToInt(grid.cellWidth * (length - 1));
		bgWidget.autoResizeBoxCollider = false;
		// The collider covers all cells plus double height, so touches at the ends still hit it.
		bgWidget.gameObject.GetComponent<BoxCollider> ().size = new Vector3 (grid.cellWidth * length, grid.cellHeight * 2.0f, 0);
		
		slider.foregroundWidget.width = bgWidget.width;
		
		grid.Reposition ();
		slider.ForceUpdate ();
		
		slider.numberOfSteps 	= length;
		// Maps the index to 0..1, e.g. current 2 of 5 gives 0.5.
		slider.value = (float) current / (length - 1);
		// The index set here counts as reported, so a drag back to the one reported before is a
		// change.
		lastIndex = index;
		
		onChangeEvent = true;
	}
	
	/// <summary>
	/// Creates the BG UIS prites.
	/// </summary>
	/// <param name="start">New UISprites start</param>
	/// <param name="end">New UISprites end</param>
	void CreateBGUISprites (int start, int end)
	{
		for (int i = start; i < end; ++i)
		{
			UISprite sprite = Instantiate (bgSprite) as UISprite;
			Transform trans = sprite.cachedTransform;
			
			trans.parent 			= cachedUIGridTransform;
			trans.localPosition 	= Vector3.zero;
			sprite.name 			= string.Format ("{0:D2}", i);
			trans.localScale 		= Vector3.one;
			
			this.cachedBGUISprites.Add (i, sprite);
		}
		
		for (int i = 0; i < start; ++i)
		{
			// Cached slots past the requested length are hidden, not destroyed.
			cachedBGUISprites [i].cachedGameObject.SetActive (i < end);
		}
	}
	
	/// <summary>
	/// DO action after OnChange event.
	/// </summary>
	void OnChange ()
	{
		if (onChangeEvent)
		{
			// Fires only when the rounded step index changes, not on every drag value.
			if (index == this.lastIndex)
				return;
			this.lastIndex = this.index;
			onChange.Execute ();
			
			if (ShowItems != null)
				ShowItems (index);
		}
	}
	
	/// <summary>
	/// Index: read the current Index; set the current Index.
	/// </summary>
	/// <value>The index.</value>
	public int index {
		get {
			// Inverse of the setter, e.g. value 0.5 with 5 steps gives index 2.
			return Mathf.RoundToInt (this.slider.value * (this.slider.numberOfSteps - 1));
		}
		
		set {
			this.slider.value = (float) value / (this.slider.numberOfSteps - 1);
			onCenter.Execute ();
		}
	}
}
