using StandIn;
using UnityEngine;
using Xunit;

public class ChatTests
{
	[Fact]
	public void TypedLineReachesTheHistory()
	{
		Play.Start("Main", name: "Ann");
		Host.Press(KeyCode.BackQuote);
		Host.Press(KeyCode.T);
		Host.Type(0, "hello");
		Host.Press(KeyCode.Return);
		Host.Step();
		Assert.True(Play.Shows("label Ann: hello"));
	}
}
