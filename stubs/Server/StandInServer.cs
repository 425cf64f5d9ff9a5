// Stand-in for the game's web API server: a plain ASP.NET Core minimal API on 127.0.0.1 that answers the
// endpoints the client calls, in the client's own wire format, from the small data set in Data/ and from
// in-memory state per user. It computes what the client needs to go on, nothing more.
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.Logging;

public sealed class StandInServer : IDisposable
{
	WebApplication m_app;
	GameApi m_api;

	public string Url { get; private set; }

	/// <summary>While true every API call answers maintenance (HTTP 503, which the client reads as result -4).</summary>
	public bool Maintenance
	{
		get { return m_api.Maintenance; }
		set { m_api.Maintenance = value; }
	}

	/// <summary>The result roulette draws from a generator of this seed (for tests: a draw that they know).</summary>
	public int RouletteSeed
	{
		set { m_api.Roulette = new Random(value); }
	}

	/// <summary>The merge's outcome and skill rise draw from a generator of this seed (for tests: a draw that they know).</summary>
	public int MergeSeed
	{
		set { m_api.MergeDraw = new Random(value); }
	}

	/// <summary>The user's state as the server keeps it, by the ID shown to the player (for tests).</summary>
	public daUser User(int my_id)
	{
		return m_api.User(my_id);
	}

	/// <summary>The user's friends and the applications to it, as the server keeps them (for tests).</summary>
	public daFriend Friends(int my_id)
	{
		return m_api.Friends(my_id);
	}

	/// <summary>The gacha draws from a generator of this seed (for tests: draws that they know).</summary>
	public int GachaSeed
	{
		set { m_api.GachaDraw = new Random(value); }
	}

	/// <summary>Starts the server on a free loopback port (or the one given).</summary>
	public static StandInServer Start(int port = 0)
	{
		var builder = WebApplication.CreateBuilder();
		builder.Logging.ClearProviders();
		builder.WebHost.UseUrls("http://127.0.0.1:" + port);
		var server = new StandInServer { m_app = builder.Build() };
		server.m_api = GameApi.Map(server.m_app);
		server.m_app.StartAsync().GetAwaiter().GetResult();
		server.Url = server.m_app.Services.GetService(typeof(IServer)) is IServer s
			? s.Features.Get<IServerAddressesFeature>().Addresses.First()
			: null;
		return server;
	}

	public void Dispose()
	{
		m_app.StopAsync().GetAwaiter().GetResult();
		((IDisposable)m_app).Dispose();
	}
}
