/*
 * Serializable holder pairing a frame GameObject with an item icon and a value label.
 */
using System;
using UnityEngine;

[Serializable]
public class DialogParameter
{
	public GameObject m_frame;
	public ItemIconController m_icon;
	public UILabel m_val;
}
