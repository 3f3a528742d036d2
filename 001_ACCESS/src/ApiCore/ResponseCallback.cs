/*
 * Callback signature receiving a response as a single string.
 */
namespace ApiCore
{
	public delegate void ResponseCallback(string s);
}
