/*
 * Starts three iTween animations on its own GameObject at the same time (scale, rotation and
 * move), using the Inspector values, and fades the object out once all three have finished. Each
 * tween calls CompleteHandler when it ends, and compleateCount counts those calls; the third call
 * starts the fade. The tweens are built and started only in Start, so the values must be set
 * before the object's first frame.
 */
using UnityEngine;
using System.Collections;

public class EFE_tween : MonoBehaviour {

	[SerializeField]
	EaseType easeType = EaseType.easeOutQuart;

    [Header("自身の角度から回転させる")]
    [Tooltip("初期角度を指定したい場合はチェックを外してください。")]
    public bool first_rotation = true;

    [Header("移動距離")]
	public float xPos;
	public float yPos;
	public float zPos;

	[Header("回転させる角度")]
	public float xRot;
	public float yRot;
	public float zRot;

	[Header("拡大縮小")]
	public float xScl = 1;
	public float yScl = 1;
	public float zScl = 1;


	[Header("再生時間")]
	public float timePos;

	[Header("回転の速さ")]
	public float timeRot;

	[Header("拡縮の速さ")]
	public float timeScl;

	[Header("再生時間ディレイ")]
	public float delayPos;

	[Header("回転のディレイ")]
	public float delayRot;

	[Header("拡縮のディレイ")]
	public float delayScl;

	[Header("フェードアウトのディレイ")]
	public float delayFad;

	[Header("フェードアウトで消えていく時間")]
	public float fadeTime = 0.5f;


	/// <summary>
	/// Each hashtable becomes one iTween argument set, and its keys must match the lowercase names
	/// iTween reads.
	/// </summary>
	Hashtable Postable = new Hashtable();
	Hashtable Rottable = new Hashtable();
	Hashtable Scltable = new Hashtable();

	int compleateCount;
	float act_time;
	// Use this for initialization
	void Start () {
		Postable.Add("x",xPos);
		Postable.Add("y",yPos);
		Postable.Add("z",zPos);

		Rottable.Add("x",xRot);
		Rottable.Add("y",yRot);
		Rottable.Add("z",zRot);

		Scltable.Add("x",xScl);
		Scltable.Add("y",yScl);
		Scltable.Add("z",zScl);

		Postable.Add("time",timePos);
		Rottable.Add("time",timeRot);
		Scltable.Add("time",timeScl);

		Postable.Add("delay",delayPos);
		Rottable.Add("delay",delayRot);
		Scltable.Add("delay",delayScl);

		// Only the move tween gets the ease type. Rotation is local only when first_rotation is
		// checked, and movement is always local.
		Rottable.Add("islocal",first_rotation);
		Postable.Add("easetype",easeType);
		Postable.Add("islocal",true);


		// iTween calls this method name on the object when each tween ends, so all three tweens
		// send one call each to CompleteHandler.
		Postable.Add("oncomplete", "CompleteHandler");
		Rottable.Add("oncomplete", "CompleteHandler");
		Scltable.Add("oncomplete", "CompleteHandler");

		iTween.ScaleTo(gameObject ,Scltable);
		iTween.RotateTo(gameObject ,Rottable);
		iTween.MoveTo(gameObject,Postable);

	}

	private void CompleteHandler() {
		compleateCount++;
		// The fade waits for three calls, one per tween. It then fades to alpha 0 over fadeTime,
		// after a delay of delayFad seconds.
		if(compleateCount >= 3){
			iTween.FadeTo(gameObject,iTween.Hash("alpha",0,"time",fadeTime,"delay",delayFad));
		}
	}
	public enum EaseType{
		linear,
		spring,
		easeInQuad,
		easeOutQuad,
		easeInOutQuad,
		easeInCubic,
		easeOutCubic,
		easeInOutCubic,
		easeInQuart,
		easeOutQuart,
		easeInOutQuart,
		easeInQuint,
		easeOutQuint,
		easeInOutQuint,
		easeInSine,
		easeOutSine,
		easeInOutSine,
		easeInExpo,
		easeOutExpo,
		easeInOutExpo,
		easeInCirc,
		easeOutCirc,
		easeInOutCirc,
		easeInBounce,
		easeOutBounce,
		easeInOutBounce,
		easeInBack,
		easeOutBack,
		easeInOutBack,
		easeInElastic,
		easeOutElastic,
		easeInOutElastic,
	};
}
