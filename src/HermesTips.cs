/*
 * Shows a character image with a list of tip texts and steps through them on each click. Create
 * instantiates the prefab from Resources under a parent. SetCharacter picks the portrait, the Add
 * overloads append tips and set the visible text, and OnClick moves to the next stored tip.
 */
using UnityEngine;
using System.Collections.Generic;

public class HermesTips : MonoBehaviour
{
	public UILabel		m_text;
	public UITexture	m_chara_tex;
	public GameObject	m_NextArrow;

	private List<string> m_tips_list = new List<string>();
	private int m_tips_index = 0;

	private void Awake()
	{
	}

	// 作成
	public static HermesTips Create(GameObject parent)
	{
		GameObject load = Resources.Load("2D/Prefab/HermesTips") as GameObject;
		load = NGUITools.AddChild(parent, load);

		HermesTips ret = load.GetComponent<HermesTips>();
		return ret;
	}

	// キャラ設定
	public void SetCharacter(eTipsCharaType type)
	{
		// An eTipsCharaType with no case here leaves the current texture unchanged.
		switch(type)
		{
		case eTipsCharaType.Areece:
			m_chara_tex.mainTexture = Resources.Load("2D/Texture/alicia") as Texture;
			break;
		case eTipsCharaType.Hermes:
			m_chara_tex.mainTexture = Resources.Load("2D/Texture/hermes") as Texture;
			break;
		case eTipsCharaType.Ruck:
			m_chara_tex.mainTexture = Resources.Load("2D/Texture/rick") as Texture;
			break;
		}
	}

	// Tips追加
	public void Add(string tips)
	{
		m_tips_list.Add(tips);
		m_text.text = tips;
		// A single tip hides the next arrow, while the array overload shows it. Both overloads
		// keep the tips already in the list.
		m_NextArrow.SetActive(false);
	}

	// Tips一斉追加
	public void Add(string[] tips_list)
	{
		if (tips_list != null)
		{
			for (int i = 0; i < tips_list.Length; i++)
			{
				m_tips_list.Add(tips_list[i]);
			}
			m_text.text = tips_list[0];
			m_NextArrow.SetActive(true);
		}
	}

	// Tips数取得
	public int GetTipsNum()
	{
		return m_tips_list.Count;
	}

	private void Update()
	{
	}

	private void OnClick()
	{
		//次へ
		m_tips_index++;

		//TIPSを全部見終わったら戻る
		if (m_tips_index >= m_tips_list.Count)
		{
			// Wraps back to the first tip: with 3 tips, a click at index 2 moves to 3 and then
			// back to 0. Add does not reset the index.
			m_tips_index = 0;
		}

		m_text.text = m_tips_list[m_tips_index];
	}
}
