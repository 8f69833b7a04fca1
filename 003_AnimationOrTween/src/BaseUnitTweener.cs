/*
 * Fades a unit in or out by interpolating the alpha of the "_TeamColor" property on all its
 * materials and scaling its shadow, driven by NGUI's UITweener. The static Tween methods switch
 * the materials to the alpha shader, record the original shader and alpha when isShaderChanged is
 * set, and pick the start and end values. They also register a one-shot finish callback that puts
 * the opaque shaders back. OnUpdate then applies the interpolated values each frame.
 * DestroyBaseUnitTweener registers a similar restore callback and fires the finish callbacks at
 * once, snapping the unit to its end state.
 */
using UnityEngine;

public class BaseUnitTweener : UITweener {
	/// <summary>
	/// Shader of the main renderer's first material before the switch; only the main renderer's
	/// materials get it back, while extra renderers are set to "Shaders/Character".
	/// </summary>
	private Shader oldShader ;
	private BaseUnit baseUnit;
	/// <summary>
	/// When true, the next Tween call captures oldShader and maxAlpha again; the finish callbacks
	/// set it back to true.
	/// </summary>
	private bool isShaderChanged = true ;
	/// <summary>
	/// Original "_TeamColor" alpha, used as the fade-in target, the fade-out start and the value
	/// restored by DestroyBaseUnitTweener.
	/// </summary>
	private float maxAlpha = 1 ;
	public float fromAlpha = 1 ; 
	public float toAlpha = 1 ;
	public bool isUp = true ;
	public Vector3 fromScaleShadow = new Vector3(1,1,1);
	public Vector3 toScaleShadow = new Vector3(1,1,1);

	/// <summary>
	/// The setter forces z to 1 and does nothing without a shadow; the getter returns zero in that
	/// case.
	/// </summary>
	public Vector3 shadowScale {
		set {
			if(baseUnit.shadow !=null){
				baseUnit.shadow.transform.localScale = new Vector3(value.x,value.y,1);
			}
		}
		get {
			if(baseUnit.shadow !=null){
				return baseUnit.shadow.transform.localScale;
			}else{
				return Vector3.zero;	
			}
		}
	}
	
	/// <summary>
	/// The setter writes the alpha on every material of the main and extra renderers, but the
	/// getter reads only the main renderer's first material.
	/// </summary>
	public float unitAlpha {
		set {
			for (int i = 0; i < baseUnit.mainRenderer.materials.Length; i++){
				Color temp = baseUnit.mainRenderer.materials[i].GetColor("_TeamColor");
				temp.a = value;
				baseUnit.mainRenderer.materials[i].SetColor("_TeamColor",temp );
			}
			foreach(Renderer render in baseUnit.renderers)
			{
				for (int i = 0; i < render.materials.Length; i++){
					Color temp = render.materials[i].GetColor("_TeamColor");
					temp.a = value;
					render.materials[i].SetColor("_TeamColor",temp );
				}
			}
		}
		get{
			return baseUnit.mainRenderer.material.GetColor("_TeamColor").a;
		}
	}

	void Awake()
	{
		baseUnit = GetComponent<BaseUnit>() ;
	}
	/// <summary>
	/// Factor runs from 0 to 1; for example, fading in to a maxAlpha of 0.8 gives alpha 0.4 at
	/// factor 0.5.
	/// </summary>
	protected override void OnUpdate (float factor, bool isFinished)
	{ 
		unitAlpha = Mathf.Lerp(fromAlpha, toAlpha, factor);
		shadowScale = Vector3.Lerp(fromScaleShadow,toScaleShadow,factor );
	}
	/// <summary>
	/// Returns at once if the unit has no tweener. The end shadow is full size when the last tween
	/// was a fade-in and 0.01 otherwise.
	/// </summary>
	public static void DestroyBaseUnitTweener(BaseUnit unit)	{
		BaseUnitTweener tween = unit.GetComponent<BaseUnitTweener>();
		if(null == tween){
			return ;
		}
		Vector3 shadow = Vector3.one ;
		if(unit.shadow != null){
			shadow = unit.shadow.transform.localScale;
		}
		
		if(tween.isUp){
			shadow = Vector3.one;
		}else{
			shadow = new Vector3(0.01f,0.01f,1);
		}
	
		EventDelegate.Add(tween.onFinished, () => {

			foreach (Material mat in unit.mainRenderer.materials) 
			{
				mat.shader = tween.oldShader;
			}
			foreach(Renderer render in unit.renderers)
			{
				foreach (Material mat in render.materials) 
				{
					mat.shader = ResourcesHelper.Load("Shaders/Character") as Shader ;
				}
			}
			tween.unitAlpha = tween.maxAlpha;
			tween.shadowScale = shadow ;
			tween.toScaleShadow = shadow;
			// For example, a full-size end shadow of (1,1,1) gives a from value of (0,0,0).
			tween.fromScaleShadow = Vector3.one - shadow;
		}, true);
	
		// Runs the listeners now instead of waiting for the tween to end, so the unit jumps to its
		// final look.
		EventDelegate.Execute(tween.onFinished);
	}
	/// <summary>
	/// A unit that already has a tweener starts its shadow from that tweener's fully shown scale,
	/// so a tween started mid-fade does not lock in a half-shrunk size.
	/// </summary>
	public static BaseUnitTweener Tween(BaseUnit unit,float duration ,float delay,bool isUp)	{
		Vector3 fromShadowScale = Vector3.one;
		if(unit.shadow != null){
			fromShadowScale = unit.shadow.transform.localScale;
		}

		BaseUnitTweener temp = unit.GetComponent<BaseUnitTweener>();
		if(null != temp){
			if(temp.isUp){
				fromShadowScale = temp.toScaleShadow ;
			}else{
				fromShadowScale = temp.fromScaleShadow ;
			}
		}

		// Begin may return the unit's existing tweener, which is why the old values were read
		// above.
		BaseUnitTweener tween = UITweener.Begin<BaseUnitTweener>(unit.gameObject, duration);
		tween.isUp = isUp ;
		if(tween.isShaderChanged){
			tween.oldShader = unit.mainRenderer.material.shader ;
			tween.maxAlpha = unit.mainRenderer.material.GetColor("_TeamColor").a ;
		}
		foreach (Material mat in unit.mainRenderer.materials) 
		{
			mat.shader =  ResourcesHelper.Load("Shaders/Character (Alpha)") as Shader ;
		}
		foreach(Renderer render in unit.renderers)
		{
			foreach (Material mat in render.materials) 
			{
				mat.shader = ResourcesHelper.Load("Shaders/Character (Alpha)") as Shader ;
			}
	    }
		// Alpha and shadow are zeroed immediately, so the unit stays hidden during the delay
		// before the fade-in starts.
		if(isUp){
			tween.fromAlpha = 0 ;
			tween.toAlpha = tween.maxAlpha ;


			tween.fromScaleShadow = new Vector3(0.001f,0.001f,1);
			tween.toScaleShadow = fromShadowScale ;

			Color color = unit.mainRenderer.material.GetColor("_TeamColor");
			color.a = 0;
			unit.mainRenderer.material.SetColor("_TeamColor",color );
			foreach(Renderer render in unit.renderers)
			{
				color = render.material.GetColor("_TeamColor");
				color.a = 0;
				render.material.SetColor("_TeamColor",color );
			}

			if(unit.shadow != null){
				unit.shadow.transform.localScale = new Vector3(0.001f,0.001f,1) ;
			}

		}else{
			tween.toAlpha = 0 ;
			tween.fromAlpha = tween.maxAlpha ;

			tween.toScaleShadow = new Vector3(0.001f,0.001f,1);
			tween.fromScaleShadow = fromShadowScale ;
		}
		
		tween.delay = delay ;
		 
		
		// One-shot callback: it restores the opaque shaders and clears the delay, so a later reuse
		// starts without waiting.
		EventDelegate.Add(tween.onFinished, () => {
			tween.isShaderChanged = true ;
			foreach (Material mat in unit.mainRenderer.materials) 
			{
				mat.shader = tween.oldShader;
			}
			foreach(Renderer render in unit.renderers)
			{
				foreach (Material mat in render.materials) 
				{
					mat.shader =  ResourcesHelper.Load("Shaders/Character") as Shader ;
				}
		    }
			tween.delay = 0 ;
		}, true);
		
		return tween ;
	}
	/// <summary>
	/// The isShaderChanged value is stored after the capture check, so it affects the next call
	/// rather than this one.
	/// </summary>
	public static BaseUnitTweener Tween(BaseUnit unit,float duration ,float delay,bool isUp,bool isShaderChanged)	{
		Vector3 fromShadowScale = Vector3.one;
		if(unit.shadow != null){
			fromShadowScale = unit.shadow.transform.localScale;
		}
		BaseUnitTweener temp = unit.GetComponent<BaseUnitTweener>();
		if(null != temp){
			if(temp.isUp){
				fromShadowScale = temp.toScaleShadow ;
			}else{
				fromShadowScale = temp.fromScaleShadow ;
			}
		}
		BaseUnitTweener tween = UITweener.Begin<BaseUnitTweener>(unit.gameObject, duration);
		tween.isUp = isUp ;
		if(tween.isShaderChanged ){
			tween.oldShader = unit.mainRenderer.material.shader ;
			tween.maxAlpha = unit.mainRenderer.material.GetColor("_TeamColor").a ;
		}
		foreach (Material mat in unit.mainRenderer.materials) 
		{
			mat.shader =  ResourcesHelper.Load("Shaders/Character (Alpha)") as Shader ;
		}
		foreach(Renderer render in unit.renderers)
		{
			foreach (Material mat in render.materials) 
			{
				mat.shader = ResourcesHelper.Load("Shaders/Character (Alpha)") as Shader ;
			}
	    }
		if(isUp){
			tween.fromAlpha = 0 ;
			tween.toAlpha = tween.maxAlpha ;


			tween.fromScaleShadow = new Vector3(0.001f,0.001f,1);
			tween.toScaleShadow = fromShadowScale ;

			Color color = unit.mainRenderer.material.GetColor("_TeamColor");
			color.a = 0;
			unit.mainRenderer.material.SetColor("_TeamColor",color );
			foreach(Renderer render in unit.renderers)
			{
				color = render.material.GetColor("_TeamColor");
				color.a = 0;
				render.material.SetColor("_TeamColor",color );
			}
			
			if(unit.shadow != null){
				unit.shadow.transform.localScale = new Vector3(0.001f,0.001f,1) ;
			}
		}else{
			tween.toAlpha = 0 ;
			tween.fromAlpha = tween.maxAlpha ;
			
			tween.toScaleShadow = new Vector3(0.001f,0.001f,1);
			tween.fromScaleShadow = fromShadowScale ;
		}
		
		tween.delay = delay ;
		tween.isShaderChanged = isShaderChanged ;

		
		 
		
		EventDelegate.Add(tween.onFinished, () => {
			// When false, the alpha shader stays on the materials after the tween, and the next
			// Tween keeps the previously captured shader and alpha.
			if(isShaderChanged){
				tween.isShaderChanged = true ;
				foreach (Material mat in unit.mainRenderer.materials) 
				{
					mat.shader = tween.oldShader;
				}
				foreach(Renderer render in unit.renderers)
				{
					foreach (Material mat in render.materials) 
					{
						mat.shader =  ResourcesHelper.Load("Shaders/Character") as Shader ;
					}
				}
			}
			tween.delay = 0 ;
		}, true);
		return tween ;
	}
}
