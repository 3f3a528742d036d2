/*
 * Callback signature taking an object with its UIN id and field name.
 */
namespace ACCESS.Serialization
{
    public delegate void GUnityAddLibObjectEvent(UIN id, object obj, string fieldName);
}
