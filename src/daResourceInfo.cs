/*
 * Parses a comma-separated resource list. The text is split into lines on '\n' and each line into
 * fields on ','. The first line gives the versions, and every later line with at least three
 * fields becomes a dir, file and hash entry that is found later by its joined path.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// リソースインフォ。
/// </summary>
public class ResourceInfo
{
	public string m_dir = string.Empty;

	public string m_file = string.Empty;

	public string m_hash = string.Empty;

	public ResourceInfo()
	{
	}
}

/// <summary>
/// リソース情報。
/// </summary>
public class daResourceInfo
{
	public float	flist_version;

	public long version = -999;

	List<ResourceInfo> m_resource_info_list = new List<ResourceInfo>();
	
	public daResourceInfo()
	{
	}

	public bool ParseInfoData( string info_text )
	{
		if (info_text == null || info_text == string.Empty)
		{
			return false;
		}

		string[] info_lines = info_text.Split('\n');

		for (int i = 0; i < info_lines.Length; i++)
		{
			string[] values = info_lines[i].Split(',');

			// Example: a first line "1.5,20" sets flist_version to 1.5 and version to 20, and a
			// later line "img,a.png,abc" adds an entry. A later line with fewer than three fields
			// falls through to the version branch. A lone number there overwrites version, while a
			// non-numeric line fails to parse and changes nothing.
			if (i >= (1) && values.Length >= (3))
			{
				string dir = values[0];
				string file = values[1];
				string hash = values[2];

				ResourceInfo ri = new ResourceInfo();
				ri.m_dir = dir;
				ri.m_file = file;
				ri.m_hash = hash;

				// Entries are appended and never cleared, so a second call adds to those from the
				// first.
				m_resource_info_list.Add(ri);
			}
			else if (values.Length >= (1))
			{
				if (values.Length >= (2))
				{
					//バージョンが空白でない。

					float fl_ver = -999;
					if( float.TryParse( values[ 0 ] , out fl_ver ) )
					{
						flist_version = fl_ver;
					}

					long lver = -999;
					if( long.TryParse( values[ 1 ] , out lver ) )
					{
						version = lver;
					}
				}
				else
				{
					long lver = -999;
					if( long.TryParse( values[ 0 ] , out lver ) )
					{
						version = lver;
					}
				}
			}
		}

		return true;
	}

	public long GetVersion()
	{
		return version;
	}
	
	public float GetFlistVersion()
	{
		return flist_version;
	}
	
	public ResourceInfo GetResourceInfo(string path)
	{
		for( int i = 0; i < m_resource_info_list.Count; ++i )
		{
			string ntmpPath = m_resource_info_list[i].m_dir + "/" + m_resource_info_list[i].m_file;
			if( ntmpPath == path )
			{
				return m_resource_info_list[i];
			}
		}
		
		return null;
	}
	
	public List<ResourceInfo> GetAllResourceInfo()
	{
		return m_resource_info_list;
	}
}
