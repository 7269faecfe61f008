/*
 * Sends chat lines through the T key and field 0, then reads the drawn history labels. The history
 * keeps the newest ten lines and drops blank entries, and connects, disconnects and deaths each
 * post a line.
 */
using System.Linq;
using System.Net.Sockets;
using StandIn;
using UnityEngine;
using Xunit;

public class ChatTests
{
	static void Say(string text)
	{
		Host.Press(KeyCode.T);
		Host.Type(0, text);
		Host.Press(KeyCode.Return);
		Host.Step();
	}

	[Fact]
	public void TypedLineReachesEveryonesHistory()
	{
		Play.Start("Main", name: "Ann");
		Host.Press(KeyCode.T);
		// T alone opens no entry box; chat takes input only after BackQuote.
		Assert.False(Play.Shows("label Say:"));
		Host.Press(KeyCode.BackQuote);
		Say("hello");
		Assert.True(Play.Shows("label Ann: hello"));
		// Ten label rows are drawn even with one message in the history; DEBUG lines and the entry
		// box are not counted.
		Assert.Equal(10, Host.Drawn.Count(l => l.StartsWith("label ") && !l.Contains("DEBUG") && l != "label Say: "));
	}

	[Fact]
	public void EmptyEntrySendsNothingAndHistoryKeepsTenLines()
	{
		Play.Start("Main", name: "Ann");
		Host.Press(KeyCode.BackQuote);
		Say("   ");
		Assert.False(Play.Shows("Ann:"));
		for (int i = 0; i < 11; i++) Say("line " + i);
		Assert.False(Play.Shows("Ann: line 0"));
		Assert.True(Play.Shows("Ann: line 1") && Play.Shows("Ann: line 10"));
	}

	[Fact]
	public void ConnectsDisconnectsAndDeathsAreAnnounced()
	{
		Play.Start("Main", name: "Ann");
		Host.SendToAll("OnRequestServerStart", "Ann's game");
		Host.Press(KeyCode.BackQuote);
		var client = new TcpClient("127.0.0.1", 25000);
		Assert.True(Host.StepUntil(() => Play.Shows("label 127.0.0.1 connected")));
		client.Close();
		Assert.True(Host.StepUntil(() => Play.Shows("label 127.0.0.1 disconnected")));
		Host.SendToAll("OnPlayerDied");
		Host.Step();
		Assert.True(Play.Shows("label Ann has died"));
	}
}
