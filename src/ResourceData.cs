/*
 * Holds one loaded resource: its file and object names, a tag, a ready flag, and the result as a
 * Unity object, text or bytes. Anyone can read the properties, but writes go through the
 * explicitly implemented ResourceManager.IResourceDataAccess setters, so only code holding that
 * interface can fill them.
 */
using System;
using UnityEngine;

public class ResourceData : ResourceManager.IResourceDataAccess
{
	public string m_file_name { get; private set; }
	public string m_object_name { get; private set; }
	public eResourceTag m_res_tag = eResourceTag.None;

	public bool m_is_ready { get; private set; }
	public UnityEngine.Object m_data { get; private set; }
	public string m_text_data { get; private set; }
	public byte[] m_binary_data { get; private set; }

	/// <summary>
	/// Copies every field across; the object, string and byte array are shared by reference with
	/// the source, not duplicated.
	/// </summary>
	public void Copy(ResourceData data)
	{
		this.m_file_name = data.m_file_name;
		this.m_object_name = data.m_object_name;
		this.m_res_tag = data.m_res_tag;

		this.m_is_ready = data.m_is_ready;
		this.m_data = data.m_data;
		this.m_text_data = data.m_text_data;
		this.m_binary_data = data.m_binary_data;
	}

	void ResourceManager.IResourceDataAccess.SetData(UnityEngine.Object obj)
	{
		m_data = obj;
	}

	void ResourceManager.IResourceDataAccess.SetText(string text)
	{
		m_text_data = text;
	}

	void ResourceManager.IResourceDataAccess.SetBinary(byte[] data)
	{
		m_binary_data = data;
	}

	void ResourceManager.IResourceDataAccess.SetLoadFlag(bool is_ready)
	{
		m_is_ready = is_ready;
	}

	void ResourceManager.IResourceDataAccess.SetFileName(string file_name)
	{
		m_file_name = file_name;
	}

	void ResourceManager.IResourceDataAccess.SetObjName(string obj_name)
	{
		m_object_name = obj_name;
	}
}
