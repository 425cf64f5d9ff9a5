/// <summary>
/// Push settings for chat, stamina and info.
/// </summary>
public class UserSettingInfo : ObjectUtil<UserSettingInfo>
{
	public bool is_push_chat;
	public bool is_push_stamina;
	public bool is_push_info;
}
