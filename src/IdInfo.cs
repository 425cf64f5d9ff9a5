/// <summary>
/// Holds device identifiers. raw_uuid, uuid and ttid pass through
/// VariableProvisionUtil.StringProvision on every get and every set, while adid is stored and
/// returned unchanged.
/// </summary>
public class IdInfo
{
	string m_raw_uuid;
	string m_uuid;
	string m_ttid;
	string m_adid;
	
	public string raw_uuid
	{
		get { return VariableProvisionUtil.StringProvision( this.m_raw_uuid ); }
		set { this.m_raw_uuid = VariableProvisionUtil.StringProvision( value ); }
	}
	public string uuid
	{
		get { return VariableProvisionUtil.StringProvision( this.m_uuid ); }
		set { this.m_uuid = VariableProvisionUtil.StringProvision( value ); }
	}
	public string ttid
	{
		get { return VariableProvisionUtil.StringProvision( this.m_ttid ); }
		set { this.m_ttid = VariableProvisionUtil.StringProvision( value ); }
	}
	public string adid
	{
		get { return this.m_adid; }
		set { this.m_adid = value; }
	}
}
