/*
 * Global delegates for object callbacks and for TCP client connect and disconnect, plus enums for
 * queue side, response kind and login type.
 */
using UnityEngine;
using DataInfo;

public delegate void Callback(object x);

public delegate void OnHLTCPClientConnect(UnityTCPClient client);
public delegate void OnHLTCPClientDisconnect(UnityTCPClient client);

public enum RequestOrder
{
	PushBack,
	PushFront
}

public enum ResponseEvent
{
	Connect,
	Resources,
	ListOfTowers,
	ListOfBuildings
}

public enum TypeLogin
{
    vk, develop
}
