/*
 * Builds one snapshot of the user ID, device login details, build revision, server domains and
 * whole seconds since startup, and appends it as a single entry to DeviceInfo.txt.
 */
using UnityEngine;

public class DeviceInfoLogger : Logger
{
	public DeviceInfoLogger() : base()
	{
		m_file = "DeviceInfo.txt";
	}

	public void Set()
	{
		string log = string.Empty;

		// uid
		if (DataManager.user != null)
		{
			log += "[UID] " + DataManager.user.uid + "\n";
		}

		// デバイスログイン情報
		if (DataManager.login != null)
		{
			// Everything, including the UID line built above, is added only inside this block, so
			// when there is no login data no entry is logged at all.
			log += "[UUID] " + DataManager.login.id_info.raw_uuid + "\n";
			switch (DataManager.login.os_type)
			{
				case (int)eOSType.Editor:
					log += "[OS] Editor\n"; break;
				case (int)eOSType.iOS:
					log += "[OS] iOS\n"; break;
				case (int)eOSType.Android:
					log += "[OS] Android\n"; break;
			}
			log += "[OS VERSION] " + DataManager.login.os_version + "\n";
			log += "[DEVICE NAME] " + DataManager.login.device_name + "\n";

			TextAsset reportText = Resources.Load("revision") as TextAsset;
			string rev_str = reportText.text;

			log += "[SVN REV] " + (rev_str != string.Empty ? rev_str : "???") + "\n";

			log += "[WEB URL] " + WebAPIConfig.WebServerDomain + "\n";
			log += "[RES URL] " + ResourceConfig.ResourceServerDomain + "\n";

			log += "[TIME] " + (int)Time.realtimeSinceStartup + "(s)";
    	    
			Add(log);
		}
	}
}
