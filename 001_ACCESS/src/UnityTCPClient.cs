using System;
using System.Collections.Generic;
using UnityEngine;
using GServer;

/// <summary>
/// The game's connection to the server (a GTCPClient). Its connect and disconnect and the
/// commands it receives are queued by the socket's thread and handed on in Update, on the main
/// thread. The connection is closed with the component.
/// </summary>
public class UnityTCPClient : MonoBehaviour
{
	/// <summary>
	/// The last client to wake.
	/// </summary>
	public static UnityTCPClient mainClient;

	public string host;
	public int port;

	public event OnHLTCPClientConnect OnConnect;
	public event OnHLTCPClientDisconnect OnDisconnect;

	/// <summary>
	/// The account id from the last successful ComLogin answer on this connection; empty before.
	/// </summary>
	public UIN UserID { get; private set; }

	private GTCPClient _client;
	private readonly Queue<Action> _pending = new Queue<Action>();

	void Awake()
	{
		mainClient = this;
		UserID = UIN.EmptyUin;

		_client = new GTCPClient();
		_client.OnTCPClientConnect += c => Enqueue(() => { if (OnConnect != null) OnConnect(this); });
		_client.OnTCPClientDisconnect += c => Enqueue(() => { if (OnDisconnect != null) OnDisconnect(this); });
		// With a read handler attached, GTCPClient hands the bytes over instead of dispatching them.
		_client.OnTCPClientRead += (c, data) => Enqueue(() => GCommands.ExecuteCommand(c, data));

		ComLogin.AddEvent(OnLogin);
	}

	void OnDestroy()
	{
		ComLogin.RemoveEvent(OnLogin);
		_client.Close();
	}

	/// <summary>
	/// Connects to host:port. A failed connection is reported as a disconnect.
	/// </summary>
	public void Connect()
	{
		if (!_client.Connect(host, port))
		{
			Enqueue(() => { if (OnDisconnect != null) OnDisconnect(this); });
		}
	}

	public void SendCommand(IGCommand com, params object[] parameters)
	{
		_client.SendCommand(com, parameters);
	}

	/// <summary>
	/// Runs everything queued so far, in arrival order.
	/// </summary>
	void Update()
	{
		while (true)
		{
			Action action;
			lock (_pending)
			{
				if (_pending.Count == 0)
				{
					return;
				}
				action = _pending.Dequeue();
			}
			action();
		}
	}

	private void Enqueue(Action action)
	{
		lock (_pending)
		{
			_pending.Enqueue(action);
		}
	}

	private void OnLogin(ComLogin com)
	{
		if (com.Client == _client && com.error == TypeLoginError.success)
		{
			UserID = com.accID;
		}
		else if (com.Client == _client)
		{
			Debug.LogError("Login failed: " + com.error);
		}
	}
}
