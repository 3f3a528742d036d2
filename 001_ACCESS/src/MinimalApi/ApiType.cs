/*
 * API kinds; VKontakte is the only member and the zero default.
 */
using UnityEngine;

namespace MinimalApi
{
	public enum ApiType
	{
		VKontakte
	}
}
