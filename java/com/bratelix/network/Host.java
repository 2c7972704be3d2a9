package com.bratelix.network;

import java.net.InetSocketAddress;

public final class Host {
	private final String name;
	private final int port;

	public Host (String name, int port)
	{
		this.name = name;
		this.port = port;
	}

	public int a ()
	{
		return port;
	}

	public String b ()
	{
		return name;
	}

	public static Host a (String name, int port)
	{
		return new Host (name, port);
	}

	public static InetSocketAddress b (String name, int port)
	{
		return new InetSocketAddress (name, port);
	}
}
