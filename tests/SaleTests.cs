/*
 * Tests that a sale fetched over HTTP changes the coin shop. Serve starts a local server that
 * returns sale XML with a given status and link, and points WWW_REDIRECT at it before the game
 * launches. Each test launches, waits, disposes the server, then checks the sale banners, pack
 * prices and coins paid.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SaleTests : GameTest {
	/// <summary>Serves the sale XML on 127.0.0.1 and points WWW_REDIRECT at it.</summary>
	static HttpListener Serve(string status, string link) {
		// Binding to port 0 lets the system pick a free port; the probe is stopped so HttpListener
		// can take that port.
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		string address = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
		probe.Stop();
		var server = new HttpListener();
		server.Prefixes.Add(address);
		server.Start();
		byte[] xml = Encoding.UTF8.GetBytes("<moregames><sale><status>" + status + "</status><link>https://example.com/?id=" + link
			+ "</link><proportion>30</proportion></sale></moregames>");
		// Answers every request with the same XML while the listener is running.
		Task.Run(() => {
			while (server.IsListening) {
				HttpListenerContext request = server.GetContext();
				request.Response.OutputStream.Write(xml);
				request.Response.Close();
			}
		});
		Environment.SetEnvironmentVariable("WWW_REDIRECT", address);
		return server;
	}

	static string Price(int pack) {
		return game_controller.current.CoinsGird.transform.GetChild(pack).GetChild(1).GetChild(1).GetChild(1).GetComponent<TMP_Text>().text;
	}

	[Fact]
	public void ASaleShowsItsPercentAndNewPricesAndPacksPayCoinsPlusTheSale() {
		using (Serve("1", Application.identifier)) {
			Launch();
			Wait(0.1f);
		}
		Assert.True(game.sale1.activeSelf && game.sale2.activeSelf);
		Assert.Equal("30", game.sale1.transform.GetChild(0).GetComponent<Text>().text);
		Assert.Equal("30", game.sale2.transform.GetChild(0).GetChild(0).GetComponent<Text>().text);
		// Pack 0 shows 13.000 because its base of 10000 coins is raised by the 30 percent sale.
		Assert.Equal(new[] { "13.000", "390.000", "8.450.000" }, new[] { Price(0), Price(3), Price(6) });
		Transform pack = game.CoinsGird.transform.GetChild(0).GetChild(1);
		Assert.False(Active(pack.GetChild(0)));
		Assert.True(Active(pack.GetChild(1)));
		game.Iap_Coins(0);
		// The 500 starting coins plus 13000 from the sale-boosted pack.
		Assert.Equal(500 + 13000, game.coins);
	}

	[Theory]
	[InlineData("0", "com.example.standin")]
	[InlineData("1", "com.other.app")]
	[InlineData(null, null)]
	public void Status0AnotherAppsLinkOrNoServerMeanNoSale(string status, string link) {
		// With a null status no server starts, and using accepts the null.
		using (status == null ? null : Serve(status, link)) {
			Launch();
			Wait(0.1f);
		}
		Assert.False(game.sale1.activeSelf || game.sale2.activeSelf);
		game.Iap_Coins(0);
		Assert.Equal(500 + 10000, game.coins);
	}
}
