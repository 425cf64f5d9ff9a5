/// <summary>
/// EX ticket count and next grant time, with a fixed update timing of 61200 and a cap of 3 exposed
/// as read-only properties.
/// </summary>
public class ExTicketInfo {
	public int	m_ex_ticket;                             // EXチケット
	private const long _ExTicketUpdateTiming = 61200; 			// 更新時刻
	public long ExTicketUpdateTiming {
		get {
			return _ExTicketUpdateTiming;
		}
	}
	
	private const int _ExTicketMax = 3;		//EXチケット上限
	public int ExTicketMax {
		get {
			return _ExTicketMax;
		}
	}	
	public long m_ex_ticket_updated; // 次の受け取り時刻 

}
