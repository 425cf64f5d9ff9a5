/// <summary>
/// Owned item entry with type, value, count and bonuses. Copy overwrites every field of this
/// instance with pIn's values and leaves pIn unchanged.
/// </summary>
public class ItemInfo
{
	public int type;
	public int value;
	public int num;
	public int comp_plus;
	public int plus_attack;
	public int plus_hp;
	public int happiness;
	
	public void Copy( ItemInfo pIn )
	{
		this.type = pIn.type;
		this.value = pIn.value;
		this.num = pIn.num;
		this.comp_plus = pIn.comp_plus;
		this.plus_attack = pIn.plus_attack;
		this.plus_hp = pIn.plus_hp;
		this.happiness = pIn.happiness;
	}
}
