/*
 * Checks that new Host and Host.A return the given text and number through B and A, and that
 * Host.B gives a printable address for localhost but throws for port 70000.
 */
using Com.Bratelix.Network;
using Xunit;

public class HostTests {
	[Fact]
	public void KeepsNameAndPort ()
	{
		var host = new Host ("example.org", 8080);
		Assert.Equal ("example.org", host.B ());
		Assert.Equal (8080, host.A ());
	}

	[Fact]
	public void FactoryMakesHost ()
	{
		var host = Host.A ("example.org", 8080);
		Assert.Equal ("example.org", host.B ());
		Assert.Equal (8080, host.A ());
	}

	[Fact]
	public void SocketAddress ()
	{
		Assert.Equal ("localhost/127.0.0.1:80", Host.B ("localhost", 80).ToString ());
		var e = Assert.ThrowsAny<System.Exception> (() => Host.B ("localhost", 70000));
		Assert.Equal ("java.lang.IllegalArgumentException: port out of range:70000", e.Message);
	}
}
