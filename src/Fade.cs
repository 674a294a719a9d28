using UnityEngine;
using System.Collections;

/// <summary>
/// Draws one texture over a screen rect with a fading alpha, on top of the other GUI.
/// </summary>
public class Fade : MonoBehaviour
{
	public static Fade use;
	
	private bool fading;
	private int fadeCount;
	private Rect fadeRect;
	private Texture2D fadeTexture;
	private float fadeFrom, fadeTo;
	private float alpha;
	
	public void Awake(){
		use=this;
	}
	
	/// <summary>
	/// Callers start this again at every OnGUI call, so a call for the texture and alphas of the
	/// fade that is running leaves that fade running. Once the duration is over, to is held until
	/// stopFade or another fade.
	/// </summary>
	public IEnumerator GUIFade(Rect rect, Texture2D texture, float from, float to, float duration, EaseType easeType){
		if(fading && texture==fadeTexture && from==fadeFrom && to==fadeTo)
			yield break;
		int count=++fadeCount;
		fading=true;
		fadeRect=rect;
		fadeTexture=texture;
		fadeFrom=from;
		fadeTo=to;
		float startTime=Time.time;
		while(count==fadeCount && Time.time<startTime+duration){
			alpha=(easeType==EaseType.In)? Interpolation.cubicInterpolate(from, to, duration, startTime) : Interpolation.sqrtInterpolate(from, to, duration, startTime);
			yield return null;
		}
		if(count==fadeCount)
			alpha=to;
	}
	
	public void stopFade(){
		fading=false;
		fadeCount++;
	}
	
	public void OnGUI(){
		if(!fading)
			return;
		Color savedColor=GUI.color;
		GUI.color=new Color(savedColor.r, savedColor.g, savedColor.b, alpha);
		GUI.DrawTexture(fadeRect, fadeTexture);
		GUI.color=savedColor;
	}
}
