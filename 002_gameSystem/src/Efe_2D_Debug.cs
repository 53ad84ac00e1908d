/*
 * Drives a debug screen for previewing 2D battle effects by number. Start and InitEffList scan
 * effect numbers 1 to 400 through gameSystem.CBtlEffect.GetEfe2DSetting and keep those that exist
 * in noList, which the slider indexes; InitEffList keeps only those that also match the chosen
 * category. The slider writes the chosen number into the input field, and the button plays that
 * number at m_fEffX, m_fEffY after stopping the previous effect. Update polls the category toggles
 * every frame and rebuilds the X position from the category, the reverse toggle and the typed
 * offset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Efe_2D_Debug : MonoBehaviour
{
	public Text msg;
	public InputField field;
	public Button btn;
	public Slider bar;

	public GameObject onOffBase;
	public GameObject onOffBtnText;

	//エフェクトのカテゴリ
	private enum EZ_EFF_CATEGORY : int
	{
		ALL			= 0,		//全て
		SINGLE			= 1,		//単体魔法
		PARTY			= 2,		//パーティ魔法
		WHOLE			= 3,		//画面全体
		OTHER			= 4,		//その他
		NUM			= 5,
	};
	private EZ_EFF_CATEGORY m_eCategory;
	private Toggle[] m_aCatTgl;
	private Toggle m_RevTgl;
	private Text m_OfsTxt;

	/// <summary>
	/// Effect numbers in slider order: slider value i maps to noList[i].
	/// </summary>
	List<int> noList = new List<int>();
	/// <summary>
	/// Name returned by Play, kept so the next button press can stop that effect.
	/// </summary>
	string lastEffName;

	// エフェクト再生座標.
	private float m_fEffX;
	private float m_fEffY;

	void Start()
	{
		for (int no = 1; no <= 400; no++) {

			// Efe_2D_setting を取得しつつ、リソースがそこに存在してるかどうかを見る
			Efe_2D_setting setting = gameSystem.CBtlEffect.GetEfe2DSetting (no, 1);
			if (setting != null) {

				// スライドで切り替えたいのでリストに追加しておく
				noList.Add (no);

				// プレハブはいらないのでメモリを開放しておく
				setting = null;
			}
		}

		// リソース開放を走らせておく
		Resources.UnloadUnusedAssets ();

		bar.minValue = 0;
		// The slider range is the list's index range, so with no matching effects it becomes 0 to
		// -1.
		bar.maxValue = noList.Count - 1;

		m_eCategory = EZ_EFF_CATEGORY.ALL;
		m_fEffX = 624f;
		m_fEffY = 448f;
		if (onOffBase != null) {
			m_aCatTgl = new Toggle[(int)EZ_EFF_CATEGORY.NUM];
			for (int i=0 ; i<m_aCatTgl.Length ; i++) {
				Transform tgl = onOffBase.transform.FindChild ("TglGroup");
				m_aCatTgl [i] = tgl.FindChild ("Toggle_"+i).GetComponent<Toggle> ();
			}
			m_RevTgl = onOffBase.transform.FindChild ("Toggle").GetComponent<Toggle> ();
			m_OfsTxt = onOffBase.transform.FindChild ("OfsX").FindChild ("Text").GetComponent<Text> ();
		}
	}

	void Update()
	{
		// The toggles are looked up only when onOffBase is set, so without it the category stays
		// ALL and X stays 624.
		if (m_aCatTgl == null) {
			return;
		}
		//エフェクトのカテゴリが変わったらリスト初期化
		for(int i=0 ; i<m_aCatTgl.Length ; i++){
			//変更有り
			if (m_aCatTgl [i].isOn) {
				//前回と違う
				if (m_eCategory != (EZ_EFF_CATEGORY)i) {
					m_eCategory = (EZ_EFF_CATEGORY)i;
					InitEffList();
				}
				break;
			}
		}

		//パーティエフェクト以外は初期値.
		switch (m_eCategory) {
		// X is rebuilt here every frame, which replaces any X set by InitEffList. Y is not touched
		// here and keeps the value InitEffList left.
		case EZ_EFF_CATEGORY.PARTY:
			//パーティリバース.
			if (m_RevTgl.isOn) {
				// With the reverse toggle on, party effects play at 224 instead of 752.
				m_fEffX = 224;
			} else {
				m_fEffX = 752;
			}
			break;
		default:
			m_fEffX = (m_eCategory == EZ_EFF_CATEGORY.WHOLE) ? 488f : 624f;
			break;
		}

		//オフセットが有る場合は加算.
		float val = 0f;
		// A typed number is added to the base X: for example, 752 plus an offset of -40 gives 712.
		// Text that is not a number adds nothing.
		if (float.TryParse (m_OfsTxt.text, out val)) {
			m_fEffX += val;
		}
	}

	private void InitEffList()
	{
		noList.Clear();
		for (int no = 1; no <= 400; no++) {

			// Efe_2D_setting を取得しつつ、リソースがそこに存在してるかどうかを見る
			Efe_2D_setting setting = gameSystem.CBtlEffect.GetEfe2DSetting (no, 1);
			if (setting != null) {

				//扱うカテゴリを絞り込む.
				bool bInCategory = false;
				// Y ends up as the value from the case of the last matching effect. If nothing
				// matches, Y keeps its value from the previous category.
				switch (m_eCategory) {

				//未設定を含む全て.
				case EZ_EFF_CATEGORY.ALL:
					bInCategory = true;
					m_fEffX = 624f;
					m_fEffY = 448f;
					break;

				//単体魔法.
				case EZ_EFF_CATEGORY.SINGLE:
					if (setting.type == Efe_2D_setting.Type.Single) {
						bInCategory = true;
						m_fEffX = 624f;
						m_fEffY = 448f;
					}
					break;

				//パーティ魔法.
				case EZ_EFF_CATEGORY.PARTY:
					if (setting.type == Efe_2D_setting.Type.Party ||
						setting.type == Efe_2D_setting.Type.AllRev) {
						bInCategory = true;
						m_fEffX = 752f;
						m_fEffY = 576f;
					}
					break;

				//画面全体魔法.
				case EZ_EFF_CATEGORY.WHOLE:
					if (setting.type == Efe_2D_setting.Type.PartyAbs ||
						setting.type == Efe_2D_setting.Type.All) {
						bInCategory = true;
						m_fEffX = 488f;
						m_fEffY = 576f;
					}
					break;

				//その他.
				case EZ_EFF_CATEGORY.OTHER:
					if (setting.type == Efe_2D_setting.Type.None ||
						setting.type == Efe_2D_setting.Type.UI) {
						bInCategory = true;
						m_fEffX = 624f;
						m_fEffY = 448f;
					}
					break;
				}

				// スライドで切り替えたいのでリストに追加しておく
				if (bInCategory) {
					noList.Add (no);
				}

				// プレハブはいらないのでメモリを開放しておく
				setting = null;
			}
		}

		// リソース開放を走らせておく
		Resources.UnloadUnusedAssets ();

		bar.minValue = 0;
		bar.maxValue = noList.Count - 1;
	}

	public void OnClickButton()
	{
		int no = 0;
		if (int.TryParse (field.text, out no)) {

			if (!string.IsNullOrEmpty (lastEffName)) {
				gameSystem.CBtlEffect.Stop (lastEffName, 0f);
				lastEffName = string.Empty;
			}

			// The previous effect has already been stopped at this point, even when the new number
			// does not exist.
			Efe_2D_setting setting = gameSystem.CBtlEffect.GetEfe2DSetting (no, 0);
			if (setting != null) {

				//消滅するまでの時間を表示.
				lastEffName = gameSystem.CBtlEffect.Play ( no, m_fEffX, m_fEffY, 0f, -50f, 1f );
				msg.text = "消滅時間 " + setting.GetDestroyTime () + "秒";
			} else {
				msg.text = "エフェクトNo." + no + "は存在しません。";
			}
		}
	}

	public void OnSliderChange()
	{
		//リストエラー対策
		if ((int)bar.value < noList.Count) {
			int no = 0;
			try {
				// A negative slider value, or an index that throws, falls back to effect number 0.
				// This only fills the field; nothing plays until the button is pressed.
				if ((int)bar.value >= 0) {
					no = noList [(int)bar.value];
				} else {
					no = 0;
				}
			} catch (Exception) {
				no = 0;
			}

			field.text = no.ToString ();
		}
	}

	public void OnFieldChange()
	{
	}

	public void OnClickOnOffButton()
	{
		// The text object's visibility follows the panel's new state.
		onOffBase.SetActive (!onOffBase.activeSelf);
		onOffBtnText.SetActive (onOffBase.activeSelf);
	}

	public void OnClickLRButton( int aAddVal )
	{
		// The Slider clamps its value to its min and max, so stepping past either end stays at
		// that end.
		bar.value+= aAddVal;
	}
}
